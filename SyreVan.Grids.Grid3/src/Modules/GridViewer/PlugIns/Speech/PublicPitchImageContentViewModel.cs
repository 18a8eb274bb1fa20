/*
 * Reuses the speech volume cell view model to show the public speech pitch. On each speech
 * settings change, it resolves the speech service, clears Mute so the value is never drawn as
 * muted, and puts the pitch value into the Volume property.
 */
using System;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech
{
    public class PublicPitchImageContentViewModel : SpeechVolumeImageContentViewModel
    {
        public PublicPitchImageContentViewModel(SpeechPlugin plugin, CaptionAndImageCellContent captionAndImageContent)
            : base(plugin, captionAndImageContent)
        {
        }

        protected override void OnSpeechSettingsChanged(object sender, EventArgs e)
        {
            var speechService = ServiceContainer.GlobalInstance.GetService<ISpeechService>();
            Mute = false;
            Volume = speechService.PublicPitch;
        }
    }
}
