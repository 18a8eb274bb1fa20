/*
 * Volume image for phone cells: it follows the connector's AudioOutVolume through its change
 * event, and without a connector it shows a fixed 50. SourceImage builds a new library symbol on
 * each read.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Phone
{
    public class PhoneVolumeImageContentViewModel : VolumeImageContentViewModel
    {
        public PhoneVolumeImageContentViewModel(PhonePlugIn plugIn, CaptionAndImageCellContent captionAndImageContent) 
            : base(captionAndImageContent)
        {
            if (plugIn?.PhoneConnector != null)
            {
                var phone = plugIn.PhoneConnector;
                // Held in a local so that the handler and its removal use the same connector
                // instance.
                AddDisposableEventHandler(h => phone.AudioOutVolumeChanged += h, h => phone.AudioOutVolumeChanged -= h, (s, e) => Volume = phone.AudioOutVolume);
                Volume = phone.AudioOutVolume;
            }
            else
            {
                Volume = 50;
            }
        }

        public override ISymbol SourceImage => new LibrarySymbol("[GRID3X]phone_down.wmf");
    }
}
