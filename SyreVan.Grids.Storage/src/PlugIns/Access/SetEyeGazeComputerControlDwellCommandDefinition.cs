/*
 * Defines the command that sets the eye gaze computer control dwell time. It builds on
 * SetAccessSettingsCommandDefinitionBase and adds only text, an ID, a category, a symbol and which
 * TemporarySetting it targets.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using TranslatedStrings = SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    public class SetEyeGazeComputerControlDwellCommandDefinition : SetAccessSettingsCommandDefinitionBase
    {
        private static SetEyeGazeComputerControlDwellCommandDefinition _instance;
        /// <summary>
        /// ??= builds the object on the first read only, so all callers share it.
        /// </summary>
        public static SetEyeGazeComputerControlDwellCommandDefinition Instance => _instance ??= new SetEyeGazeComputerControlDwellCommandDefinition();
        public override string ID => "Settings.EyeGazeComputerControlDwell";

        public override string DisplayName => TranslatedStrings.T("Set computer control dwell", "Settings");

        public override string DisplayShortDescription => DisplayDescription;

        public override string DisplayDescription => TranslatedStrings.T("Set the dwell time for eye gaze computer control input.", "Settings");

        
        /// <summary>
        /// This value tells the shared base which temporary setting this command works on, and it
        /// is the main thing that separates the four Set commands.
        /// </summary>
        public override TemporarySetting TemporarySettingType => TemporarySetting.EyeGazeComputerControlDwell;

        public override CommandCategory Category => CommandCategories.AccessEyeGaze;

        /// <summary>
        /// Yields only pie.wmf, the same symbol as SetEyeGazeDwellCommandDefinition, for any
        /// language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language) { yield return "pie.wmf";}

        private SetEyeGazeComputerControlDwellCommandDefinition()
        {
        }
    }
}
