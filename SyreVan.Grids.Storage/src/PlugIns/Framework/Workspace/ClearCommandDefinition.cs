/*
 * Defines the clear-writing-area command as a singleton in the workspace actions category, with
 * translated texts, a sort index and one symbol file.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public class ClearCommandDefinition : CommandDefinition
    {
        private static ClearCommandDefinition _instance;

        /// <summary>
        /// Built on first read; later reads return the same object.
        /// </summary>
        public static ClearCommandDefinition Instance => _instance ?? (_instance = new ClearCommandDefinition());

        public override string ID => "Action.Clear";

        public override string DisplayName => StringTranslator.T("Clear", "Workspace");

        public override string DisplayShortDescription => StringTranslator.T("Clear the writing area.", "Workspace");

        /// <summary>
        /// The long and short descriptions use the same source text.
        /// </summary>
        public override string DisplayDescription => StringTranslator.T("Clear the writing area.", "Workspace");

        public override CommandCategory Category => CommandCategories.WorkspaceActions;

        /// <summary>
        /// Fixed ordering value, the highest of the values 4, 5, 6, 10 and 13 given to the
        /// workspace actions in this set.
        /// </summary>
        public override int SortIndex => 13;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Sealed, and yields the same single file whatever language is passed.
            yield return "clear.wmf";
        }

        private ClearCommandDefinition()
        {
        }
    }
}
