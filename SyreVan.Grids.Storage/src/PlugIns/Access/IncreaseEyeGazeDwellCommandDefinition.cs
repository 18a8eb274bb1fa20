/*
 * Describes an obsolete, auto-repeatable command whose text says it increases the dwell time for
 * the selected eye gaze device. All its metadata is fixed, and it is shared as one object through
 * Instance.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using TranslatedStrings = SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    /// <summary>
    /// Marked obsolete without the error flag, so using it gives a warning that points to
    /// SetEyeGazeDwellCommandDefinition.
    /// </summary>
    [Obsolete("Replaced by SetEyeGazeDwellCommandDefinition")]
    public class IncreaseEyeGazeDwellCommandDefinition : CommandDefinition
    {
        private static IncreaseEyeGazeDwellCommandDefinition _instance;
        public override bool IsDisplayedInBrowser => false;
        /// <summary>
        /// The first read creates and stores the object, and later reads return it unchanged.
        /// </summary>
        public static IncreaseEyeGazeDwellCommandDefinition Instance => _instance ?? (_instance = new IncreaseEyeGazeDwellCommandDefinition());

        
        /// <summary>
        /// This is a block-bodied getter but works the same as the expression-bodied IDs, returning
        /// a constant string.
        /// </summary>
        public override string ID
        {
            get { return "Settings.EyeGazeDwellLonger"; }
        }

        public override string DisplayName => TranslatedStrings.T("Dwell +", "Settings");

        public override string DisplayShortDescription => DisplayDescription;

        public override string DisplayDescription => TranslatedStrings.T("Increase the dwell time for selected eye gaze device.", "Settings");
        public override bool IsValidAutoRepeatCommand => true;
        public override CommandCategory Category => CommandCategories.AccessEyeGaze;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) {return CommandExecutionType.Asynchronous;}
        
        /// <summary>
        /// The add and dwell_plus symbols are yielded in order and do not depend on language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "add.wmf";
            yield return "dwell_plus.wmf";
        }

        private IncreaseEyeGazeDwellCommandDefinition()
        {
        }
    }
}
