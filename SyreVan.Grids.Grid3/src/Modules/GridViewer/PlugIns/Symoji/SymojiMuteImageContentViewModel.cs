/*
 * Shows a speaker image or a muted-speaker image for a Symoji sound cell, following the plug-in's
 * mute flag. The cell asks the view to re-read Symbol whenever the plug-in raises
 * MuteSymojiChanged.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Symbols;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Symoji
{
    public class SymojiMuteImageContentViewModel : SwitchSymbolContentViewModelBase
    {
        readonly SymojiPlugIn _symojiPlugin;

        public override ISymbol Symbol
        {
            get
            {
                // With no plug-in the cell always shows the unmuted speaker.
                if (_symojiPlugin is null || !_symojiPlugin.IsSymojiMuted)
                {
                    return new LibrarySymbol("[GRID3X]speaker.wmf");
                }
                return new LibrarySymbol("[GRID3X]speaker_mute.wmf");
            }
        }

        public SymojiMuteImageContentViewModel(SymojiPlugIn symojiPlugin, CaptionAndImageCellContent model) : base(model)
        {
            if (symojiPlugin is not null)
            {
                _symojiPlugin = symojiPlugin;
                // The handler is registered together with its remove delegate, and only when a
                // plug-in is supplied.
                AddDisposableEventHandler<EventHandler>(h => _symojiPlugin.MuteSymojiChanged += h, h => _symojiPlugin.MuteSymojiChanged -= h, (o, args) => NotifyOfPropertyChange(nameof(Symbol)));
            }
        }
    }
}
