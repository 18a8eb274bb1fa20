/*
 * Shows a timer's remaining time as an mm:ss caption. The caption is recomputed and re-announced
 * each time the timer plug-in raises TimerChanged. Without a plug-in it shows a fixed 01:00.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage.Grid3.Grids;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Timer.ViewModels
{
    public class DigitalTimerContentViewModel : CellProgrammaticCaptionAndImageContentViewModel
    {
        readonly TimerPlugIn _plugIn;
        TimeSpan _timeRemaining;

        /// <summary>
        /// Only the Minutes and Seconds parts are shown, so 1 h 2 min 5 s displays as 02:05.
        /// </summary>
        public override string Caption => $"{_timeRemaining.Minutes:00}:{_timeRemaining.Seconds:00}";

        public DigitalTimerContentViewModel(TimerPlugIn plugIn, CaptionAndImageCellContent captionAndImageContent) : base(captionAndImageContent)
        {
            _plugIn = plugIn;
            if (plugIn is not null)
            {
                AddDisposableEventHandler(h => _plugIn.TimerChanged += h, h => _plugIn.TimerChanged -= h, HandleTimerChanged);
                // Called once here, so the caption is right before the first timer event.
                HandleTimerChanged(null, null);
            }
            else
            {
                _timeRemaining = TimeSpan.FromMinutes(1);
            }
        }

        private void HandleTimerChanged(object? sender, EventArgs? e)
        {
            // Adding 0.99 s rounds partial seconds up for display: 4.2 s left becomes 5.19 s and
            // shows 00:05, while 0 shows 00:00.
            _timeRemaining = _plugIn.GetTimeRemaining() + TimeSpan.FromSeconds(0.99);
            NotifyOfPropertyChange(nameof(Caption));
        }

        public static CellContentViewModel Create(TimerPlugIn plugIn, LiveCellFabricationParameters parameters)
        {
            // Wraps the view model as live cell content with the "Timer.Digital" subtype, using
            // the parameters' style and commands.
            return new CellContentViewModel(CellType.LiveCell, "Timer.Digital", null, new DigitalTimerContentViewModel(plugIn, parameters.Model?.CaptionAndImage), parameters.Style, parameters.Commands);
        }
    }
}
