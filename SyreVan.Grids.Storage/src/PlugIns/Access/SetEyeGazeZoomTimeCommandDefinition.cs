/*
 * Defines the command that sets the zoom to click time for eye gaze computer control. It relies on
 * SetAccessSettingsCommandDefinitionBase and adds only its text, ID, category, symbol and
 * TemporarySetting.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using TranslatedStrings = SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    public class SetEyeGazeZoomTimeCommandDefinition : SetAccessSettingsCommandDefinitionBase
    {
        private static SetEyeGazeZoomTimeCommandDefinition _instance;
        /// <summary>
        /// The object is created on the first read and stored, and later reads return the same one.
        /// </summary>
        public static SetEyeGazeZoomTimeCommandDefinition Instance => _instance ?? (_instance = new SetEyeGazeZoomTimeCommandDefinition());

        public override string ID => "Settings.EyeGazeZoomTime";

        public override string DisplayName => TranslatedStrings.T("Set zoom to click time", "Settings");

        public override string DisplayShortDescription => DisplayDescription;

        public override string DisplayDescription => TranslatedStrings.T("Set the zoom time for eye gaze computer control input.", "Settings");

        /// <summary>
        /// This picks EyeGazeZoomTime as the setting that the base class reads and changes.
        /// </summary>
        public override TemporarySetting TemporarySettingType => TemporarySetting.EyeGazeZoomTime;

        public override CommandCategory Category => CommandCategories.AccessEyeGaze;

        /// <summary>
        /// The same single zoom.wmf symbol as the magnification command is yielded for every
        /// language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "zoom.wmf";
        }

        private SetEyeGazeZoomTimeCommandDefinition()
        {
        }
    }
}
