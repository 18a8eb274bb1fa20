/*
 * Builds Grid 2 speech settings from the separate Grid 3 speech and voice objects. Only the three
 * speak flags and the main voice speed are carried over.
 */
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.GridSetSettings
{
    static class SpeechSettingsConverter
    {
        public static Grid2.UserSettings.SpeechSettings ConvertBack(SpeechSettings g3SpeechSettings, VoiceSettings g3VoiceSettings)
        {
            // g3SpeechSettings is dereferenced, so it must be non-null. A null voice object falls
            // back to the speed of a default-constructed VoiceSettings.
            return new Grid2.UserSettings.SpeechSettings()
            {
                SpeakLetters = g3SpeechSettings.SpeakLetters,
                SpeakSentences = g3SpeechSettings.SpeakSentences,
                SpeakWords = g3SpeechSettings.SpeakWords,
                MainSpeech = new Grid2.UserSettings.VoiceSettings()
                {
                    Speed = (g3VoiceSettings ?? new VoiceSettings()).Speed,
                }
            };
        }
    }
}
