using System;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech
{
    /// <summary>
    /// Content view model that changes its image according to the public/auditory volume setting.
    /// </summary>
    public class PublicVolumeImageContentViewModel : SpeechVolumeImageContentViewModel
    {
        /// <summary>
        /// Gets the source image for rendering.
        /// </summary>
        public override ISymbol SourceImage => new LibrarySymbol("[GRID3X]speaker.wmf");

        /// <summary>
        /// Initializes a new <see cref="PublicVolumeImageContentViewModel"/> class.
        /// </summary>
        public PublicVolumeImageContentViewModel(SpeechPlugin? plugin, CaptionAndImageCellContent? captionAndImageContent) 
            : base(plugin, captionAndImageContent)
        {
        }

        /// <summary>
        /// Handles updates to public volume settings.
        /// </summary>
        protected override void OnSpeechSettingsChanged(object? sender, EventArgs e)
        {
            var speechService = ServiceContainer.GlobalInstance.GetService<ISpeechService>();
            Mute = speechService.PublicMute;
            Volume = speechService.PublicVolume;
        }
    }
}
