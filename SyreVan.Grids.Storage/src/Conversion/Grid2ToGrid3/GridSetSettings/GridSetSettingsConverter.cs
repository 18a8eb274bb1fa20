/*
 * Moves grid-set level settings between a Grid 2 UserSettings document and Grid 3 GridSetSettings.
 * Convert writes into a GridSetSettings the caller already owns and delegates each sub-section to
 * its converter in this namespace. ConvertBack does the reverse but needs more inputs, because
 * Grid 2 keeps speech, voice and font inside UserSettings while Grid 3 keeps them in separate
 * speech, voice and style objects. Sections with no Grid 3 counterpart, such as input and
 * web-browser settings, are filled with fixed defaults.
 */
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using System.Collections.Generic;
using g2 = SyreVan.Grids.Storage.Grid2;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.GridSetSettings
{
    public static class GridSetSettingsConverter
    {
        /// <summary>
        /// The caller's object is changed in place. Appearance, PictureSearch and Startup on the
        /// Grid 2 settings are dereferenced directly, so each must be non-null.
        /// </summary>
        public static void Convert(Grid3.GridSetSettings.GridSetSettings g3Settings, g2.UserSettings.UserSettings g2UserSettings, bool hasSymbolChatWorkspace)
        {
            g3Settings.Appearance = AppearanceSettingsConverter.Convert(g2UserSettings.Appearance);
            g3Settings.PictureSearch = PictureSearchSettingsConverter.Convert(g2UserSettings.PictureSearch);
            g3Settings.Description = g2UserSettings.Startup.Description;
            g3Settings.Language = LanguageConverter.Convert(g2UserSettings.Startup.Language);
            g3Settings.StartGrid = g2UserSettings.Startup.StartGrid;

            g3Settings.FileName = g2UserSettings.FileName;
            // ShowSymbols is set from the caller's flag, not from anything in the Grid 2 settings.
            g3Settings.ShowSymbols = hasSymbolChatWorkspace;
        }

        public static g2.UserSettings.UserSettings ConvertBack(Grid3.GridSetSettings.GridSetSettings g3GridSetSettings, SpeechSettings g3SpeechSettings, VoiceSettings g3VoiceSettings, Grid3.Styles.GridSetStyleCollection g3Styles)
        {
            // ShowSymbols goes back into Dictionary.Prediction.Pictures, and the font is rebuilt
            // from the Grid 3 style collection. Input is a fresh InputSettings, and the browser
            // address bar is always shown.
            return new g2.UserSettings.UserSettings()
            {
                Appearance = AppearanceSettingsConverter.ConvertBack(g3GridSetSettings.Appearance),
                Input = new g2.UserSettings.InputSettings(),
                PictureSearch = PictureSearchSettingsConverter.ConvertBack(g3GridSetSettings.PictureSearch),
                Speech = SpeechSettingsConverter.ConvertBack(g3SpeechSettings, g3VoiceSettings),
                Dictionary = new g2.UserSettings.DictionarySettings()
                {
                    Prediction = new g2.UserSettings.PredictionSettings() { Pictures = g3GridSetSettings.ShowSymbols }
                },
                Startup = new g2.UserSettings.StartupSettings()
                {
                    Description = g3GridSetSettings.Description,
                    Language = LanguageConverter.ConvertBack(g3GridSetSettings.Language),
                    StartGrid = g3GridSetSettings.StartGrid
                },
                Workspace = new Grid2.UserSettings.WorkspaceSettings()
                {
                    General = new g2.UserSettings.GeneralWorkspaceSettings() { Font = Styles.GridSetStyleConverter.ConvertBack(g3Styles) },
                    WebBrowser = new g2.UserSettings.WebBrowserWorkspaceSettings() { ShowAddressBar = true }
                },
                FileName = g3GridSetSettings.FileName
            };
        }
    }
}
