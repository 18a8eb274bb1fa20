/*
 * Defines the toggle command for fast typing, built on ToggleCommandDefinition. Its long
 * description is assembled at read time from the short description and a formatted sentence that
 * names the insert-letter command.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using TranslatedStrings = SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.Access
{
    public class FastTypingCommandDefinition : ToggleCommandDefinition
    {
        private static FastTypingCommandDefinition _instance;

        /// <summary>
        /// The first read creates the single object and stores it. Later reads reuse it.
        /// </summary>
        public static FastTypingCommandDefinition Instance => _instance ?? (_instance = new FastTypingCommandDefinition());

        public override string ID => "Settings.FastTyping";

        public override string DisplayName => TranslatedStrings.T("Fast typing", "Settings");

        public override string DisplayShortDescription => TranslatedStrings.T("Change whether fast typing is enabled.", "Settings");

        /// <summary>
        /// Joins the short description and a newline to the formatted text, where {0} becomes
        /// InsertLetterCommandDefinition.Instance.DisplayName as it reads at that moment. A
        /// translation that drops {0} just omits the name, while one that adds {1} makes
        /// string.Format throw FormatException.
        /// </summary>
        public override string DisplayDescription => DisplayShortDescription + Environment.NewLine + string.Format(TranslatedStrings.T("Fast typing gives a quicker dwell on {0} cells when using eye gaze or a pointer.  Fast typing won't affect other cells, helping avoid accidental selections.  You can also enable this in Settings.", "Settings"), InsertLetterCommandDefinition.Instance.DisplayName);

        public override CommandCategory Category => CommandCategories.Access;

        /// <summary>
        /// This is 1 here and 2 on FastTypingDwellCommandDefinition, which gives the two fast
        /// typing commands a fixed order relative to each other.
        /// </summary>
        public override int SortIndex => 1;

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "fast_type.wmf";
        }

        private FastTypingCommandDefinition()
        {
        }
    }
}
