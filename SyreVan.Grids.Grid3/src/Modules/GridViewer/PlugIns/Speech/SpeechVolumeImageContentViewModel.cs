using System;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech
{
    /// <summary>
    /// Abstract base class for a content view model that binds volume setting to the speech service.
    /// </summary>
    public abstract class SpeechVolumeImageContentViewModel : VolumeImageContentViewModel
    {
        /// <summary>
        /// Handles updates to speech volume settings.
        /// </summary>
        protected abstract void OnSpeechSettingsChanged(object? sender, EventArgs e);

        protected SpeechVolumeImageContentViewModel(SpeechPluginBase? plugin, CaptionAndImageCellContent? captionAndImageContent)
            : base(captionAndImageContent)
        {
            // add handler for change of volume settings
            if (plugin != null)
            {
                AddDisposableEventHandler(h => plugin.SpeechSettingsChanged += h, h => plugin.SpeechSettingsChanged -= h, OnSpeechSettingsChanged);
            }
            OnSpeechSettingsChanged(this, EventArgs.Empty);
        }
    }
}
