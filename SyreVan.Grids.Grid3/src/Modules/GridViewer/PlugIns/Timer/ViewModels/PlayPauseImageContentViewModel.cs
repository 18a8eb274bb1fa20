/*
 * Drives a timer play/pause image from the timer plug-in's playing state. It asks the view to
 * re-read Symbol on every TimerChanged event, and reports not playing when there is no plug-in.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Storage.Grid3.Grids;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Timer.ViewModels
{
    public class PlayPauseImageContentViewModel : PlayPauseImageContentViewModelBase
    {
        readonly TimerPlugIn _plugIn;

        protected override bool IsPlaying => _plugIn != null && _plugIn.IsPlaying;

        internal PlayPauseImageContentViewModel(TimerPlugIn plugIn, CaptionAndImageCellContent captionAndImageContent) : base(captionAndImageContent)
        {
            if (plugIn is not null)
            {
                _plugIn = plugIn;
                // Subscribed only when a plug-in is given, with its matching remove delegate.
                AddDisposableEventHandler(h => _plugIn.TimerChanged += h, h => _plugIn.TimerChanged -= h, OnIsPlayingChanged);
            }
        }

        private void OnIsPlayingChanged(object? sender, EventArgs? e)
        {
            NotifyOfPropertyChange(nameof(Symbol));
        }
    }
}
