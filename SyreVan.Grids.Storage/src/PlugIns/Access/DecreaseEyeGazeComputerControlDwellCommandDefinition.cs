/*
 * Describes an obsolete settings command whose text says it reduces the eye gaze computer control
 * dwell time. Every member returns a fixed value, and the one object is reached through Instance.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using TranslatedStrings = SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    /// <summary>
    /// The attribute has no error flag, so code that still names this class compiles with a warning
    /// that names the replacement command.
    /// </summary>
    [Obsolete("Replaced by SetEyeGazeComputerControlDwellCommandDefinition")]
    public class DecreaseEyeGazeComputerControlDwellCommandDefinition : CommandDefinition
    {
        private static DecreaseEyeGazeComputerControlDwellCommandDefinition _instance;
        public override bool IsDisplayedInBrowser => false;

        /// <summary>
        /// The first read builds the object through the private constructor and stores it with ??=.
        /// Every later read returns that same object.
        /// </summary>
        public static DecreaseEyeGazeComputerControlDwellCommandDefinition Instance => _instance ??= new DecreaseEyeGazeComputerControlDwellCommandDefinition();

        public override string ID => "Settings.EyeGazeComputerControlDwellShorter";
        public override string DisplayName => TranslatedStrings.T("Computer control dwell -", "Settings");

        /// <summary>
        /// The short and long descriptions are the same text, looked up again on each read because
        /// nothing is cached.
        /// </summary>
        public override string DisplayShortDescription => DisplayDescription;

        public override string DisplayDescription => TranslatedStrings.T("Reduce the dwell time for eye gaze computer control input.", "Settings");
        public override bool IsValidAutoRepeatCommand => true;
        public override CommandCategory Category => CommandCategories.AccessEyeGaze;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters) { return CommandExecutionType.Asynchronous; }

        /// <summary>
        /// Yields the two symbol names in this order. The language argument is not read, so every
        /// language gets the same pair.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "subtract.wmf";
            yield return "dwell_minus.wmf";
        }

        private DecreaseEyeGazeComputerControlDwellCommandDefinition()
        {
        }
    }
}
