/*
 * Gives a switch cell whose picture shows whether the speech plug-in allows speak-as-you-type.
 * Symbol is recomputed on each read, and SpeakAsYouTypeChanged is turned into a Symbol property
 * change so the view picks up the new picture.
 */
using System;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech
{
    public class SpeakAsYouTypeImageContentViewModel : SwitchSymbolContentViewModelBase
    {
        private readonly SpeechPlugin _speechPlugin;

        public override ISymbol Symbol
        {
            get
            {
                // The "off" picture appears only when a plug-in exists and disallows the feature;
                // with no plug-in the "on" picture is used.
                if (_speechPlugin != null && !_speechPlugin.AllowSpeakAsYouType)
                {
                    return new LibrarySymbol("[GRID3X]speak_as_you_type_off.wmf");
                }
                return new LibrarySymbol("[GRID3X]speak_as_you_type.wmf");
            }
        }

        public SpeakAsYouTypeImageContentViewModel(SpeechPlugin speechPlugin, CaptionAndImageCellContent model) : base(model)
        {
            if(speechPlugin != null)
            {
                _speechPlugin = speechPlugin;

                // Detached on disposal; without a plug-in no handler is added and the picture
                // stays fixed.
                AddDisposableEventHandler<EventHandler>(h => _speechPlugin.SpeakAsYouTypeChanged += h,
                    h => _speechPlugin.SpeakAsYouTypeChanged -= h,
                    (o, args) => NotifyOfPropertyChange(nameof(Symbol)));
            }
        }

    }
}
