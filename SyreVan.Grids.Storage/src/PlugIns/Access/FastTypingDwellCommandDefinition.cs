/*
 * Defines the per-cell fast typing command. It runs asynchronously and is offered in the browser
 * only on Windows. Its long description names FastTypingCommandDefinition's display name, because
 * the effect needs that toggle to be enabled.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using TranslatedStrings = SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    public class FastTypingDwellCommandDefinition : CommandDefinition
    {
        /// <summary>
        /// This is static readonly rather than const, so other assemblies read 0.5 at run time
        /// instead of building the value into their own code.
        /// </summary>
        public static readonly float DwellTimeChangeFraction = 0.5f;

        private static FastTypingDwellCommandDefinition _instance;

        /// <summary>
        /// The one shared object is created on the first read and returned on every later read.
        /// </summary>
        public static FastTypingDwellCommandDefinition Instance => _instance ?? (_instance = new FastTypingDwellCommandDefinition());

        public override string ID => "Settings.FastTypingDwell";

        public override string DisplayName => TranslatedStrings.T("Fast typing on cell", "Settings");

        public override string DisplayShortDescription => TranslatedStrings.T("Apply Fast typing to this cell.", "Settings");

        /// <summary>
        /// The short description, a newline and a formatted sentence are joined, with {0} filled by
        /// FastTypingCommandDefinition.Instance.DisplayName. Reading this property therefore also
        /// creates that other singleton if it does not exist yet.
        /// </summary>
        public override string DisplayDescription => DisplayShortDescription + Environment.NewLine + string.Format(TranslatedStrings.T("Fast typing gives a quicker dwell to specific cells when using eye gaze or a pointer.  You will need to enable Fast typing in Settings or with the {0} command.", "Settings"), FastTypingCommandDefinition.Instance.DisplayName);

        public override CommandCategory Category => CommandCategories.Access;

        public override int SortIndex => 2;

        /// <summary>
        /// This is checked on each read, so it is true only while PlatformUtility reports Windows
        /// and false on any other platform.
        /// </summary>
        public override bool IsDisplayedInBrowser => PlatformUtility.PlatformType == PlatformType.Windows;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.Asynchronous;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "fast_type_cell.wmf";
        }

        private FastTypingDwellCommandDefinition()
        {
        }
    }
}
