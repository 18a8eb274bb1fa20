/*
 * Defines identifiers for the settings plug-in: live cells for power, battery percentage and
 * screen brightness, and commands for edit mode, grid explorer, changing grid set, notifications,
 * data logging, brightness, required features, questions and smart button glow.
 */
namespace SyreVan.Grids.Storage.PlugIns.Settings
{
    #region Constants

    public static class SettingsConstants
    {
        /// <summary>
        /// nameof produces "Settings" at compile time, so every identifier below starts with
        /// "Settings.".
        /// </summary>
        public const string SettingsPlugInID = nameof(Settings);
        private const string ID = SettingsPlugInID;
        public const string PowerLiveCellID = ID + ".Power";
        public const string BatteryPercentageLiveCellID = ID + ".BatteryPercentage";
        /// <summary>
        /// The brightness live cell is "Settings.ScreenBrightness" while the command below is
        /// "Settings.SetScreenBrightness", so the two strings differ.
        /// </summary>
        public const string ScreenBrightnessLiveCellID = ID + ".ScreenBrightness";
        internal const string EditModeCommandId = ID + ".EditMode";
        internal const string GridExplorerCommandId = ID + ".GridExplorer";
        internal const string ChangeGridSetCommandId = ID + ".ChangeGridSet";
        internal const string NotifyCommandId = ID + ".Notify";
        internal const string DataLoggingToggleCommandId = ID + ".DataLoggingToggle";
        internal const string ScreenBrightnessCommandId = ID + ".SetScreenBrightness";
        internal const string RequiredFeatureCommandId = ID + ".RequiredFeature";
        internal const string QuestionCommandId = ID + ".Question";
        internal const string SmartButtonGlowCommandId = ID + ".SmartButtonGlow";
    }

    #endregion Constants
}
