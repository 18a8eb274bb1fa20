/*
 * Adds a right-channel flag to voice settings and lowers the default Volume from 90 to 60.
 */
namespace SyreVan.Grids.Storage.Grid3.UserLanguageSettings
{
    public class PrivateVoiceSettings : VoiceSettings
    {
        public bool UseRightAudioChannelOnly { get; set; }

        public PrivateVoiceSettings()
        {
            Volume = 60;
        }
    }
}
