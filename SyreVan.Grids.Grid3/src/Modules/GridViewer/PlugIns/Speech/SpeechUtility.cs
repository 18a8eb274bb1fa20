using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Speech
{
    /// <summary>
    /// Contains utility functions for use with the Speech Plug-in.
    /// </summary>
    public static class SpeechUtility
    {
        /// <summary>
        /// Takes a <see cref="UserLanguage"/> and uses the <see cref="VoiceSettings"/> contained in it to update a <see cref="ISpeechService"/> object.
        /// </summary>
        /// <param name="speechService">The <see cref="ISpeechService"/> to update.</param>
        /// <param name="language">The <see cref="UserLanguage"/> to use.</param>
        public static void UpdateVoiceProperties(ISpeechService speechService, UserLanguage language)
        {
            speechService.PublicVolume = language.PublicVoice.Volume;
            speechService.PublicSpeed = language.PublicVoice.Speed;
            speechService.PublicPitch = language.PublicVoice.Pitch;
            speechService.PrivateVolume = language.PrivateVoice.Volume;
            speechService.PrivateSpeed = language.PrivateVoice.Speed;
            speechService.PrivatePitch = language.PrivateVoice.Pitch;
        }
    }
}
