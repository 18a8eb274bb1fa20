/*
 * Defines the command that sets the dwell time for the selected eye gaze device. All behaviour
 * comes from SetAccessSettingsCommandDefinitionBase, and this class adds its text, ID, symbol and
 * TemporarySetting choice.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using TranslatedStrings = SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    public class SetEyeGazeDwellCommandDefinition : SetAccessSettingsCommandDefinitionBase
    {
        private static SetEyeGazeDwellCommandDefinition _instance;
        /// <summary>
        /// The first read creates and stores the object, and every later read returns it.
        /// </summary>
        public static SetEyeGazeDwellCommandDefinition Instance => _instance ?? (_instance = new SetEyeGazeDwellCommandDefinition());

        public override string ID => "Settings.EyeGazeDwell";
        public override string DisplayName => TranslatedStrings.T("Set dwell", "Settings");

        public override string DisplayShortDescription => DisplayDescription;

        public override string DisplayDescription => TranslatedStrings.T("Set the dwell time for selected eye gaze device.", "Settings");
        
        /// <summary>
        /// This selects EyeGazeDwell as the setting the base class acts on.
        /// </summary>
        public override TemporarySetting TemporarySettingType => TemporarySetting.EyeGazeDwell;

        public override CommandCategory Category => CommandCategories.AccessEyeGaze;

        /// <summary>
        /// Yields the single pie.wmf symbol, which SetEyeGazeComputerControlDwellCommandDefinition
        /// shares, regardless of language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "pie.wmf";
        }

        private SetEyeGazeDwellCommandDefinition()
        {
        }
    }
}
