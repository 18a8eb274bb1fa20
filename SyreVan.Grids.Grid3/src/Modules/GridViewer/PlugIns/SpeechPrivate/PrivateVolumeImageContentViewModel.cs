/*
 * Shows the private speech volume and mute state in a cell that uses a headphones image. Both
 * values are re-read from the global speech service on every speech settings change.
 */
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Services;
using SyreVan.Symbols;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.SpeechPrivate
{
    public class PrivateVolumeImageContentViewModel : SpeechVolumeImageContentViewModel
    {
        /// <summary>
        /// A new library symbol is built on every read of this property.
        /// </summary>
        public override ISymbol SourceImage => new LibrarySymbol("[GRID3X]headphones.wmf");

        public PrivateVolumeImageContentViewModel(SpeechPrivatePlugin plugin, CaptionAndImageCellContent captionAndImageContent) : base(plugin, captionAndImageContent)
        {
        }

        protected override void OnSpeechSettingsChanged(object sender, EventArgs e)
        {
            var speechService = ServiceContainer.GlobalInstance.GetService<ISpeechService>();
            // Unlike the pitch and speed cells, Mute here follows the service's real private mute
            // flag.
            Mute = speechService.PrivateMute;
            Volume = speechService.PrivateVolume;
        }
    }
}
