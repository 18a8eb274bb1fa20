/*
 * Shows the private speech speed in a cell built on the speech volume image view model. On each
 * speech settings change it reads the speed from the global speech service into the inherited
 * Volume property.
 */
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Services;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.SpeechPrivate
{
    public class PrivateSpeedImageContentViewModel : SpeechVolumeImageContentViewModel
    {
        public PrivateSpeedImageContentViewModel(SpeechPrivatePlugin plugin, CaptionAndImageCellContent captionAndImageContent) : base(plugin, captionAndImageContent)
        {
        }

        protected override void OnSpeechSettingsChanged(object sender, EventArgs e)
        {
            var speechService = ServiceContainer.GlobalInstance.GetService<ISpeechService>();
            // Speed has no mute flag of its own, so this cell is set to unmuted on every refresh.
            Mute = false;
            Volume = speechService.PrivateSpeed;
        }
    }
}
