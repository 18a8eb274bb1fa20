/*
 * Defines the remove-symbol editing command as a singleton with translated texts, a fixed
 * execution type and one symbol file.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public class ClearSymbolCommandDefinition : CommandDefinition
    {
        private static ClearSymbolCommandDefinition _instance;

        public static ClearSymbolCommandDefinition Instance => _instance ?? (_instance = new ClearSymbolCommandDefinition());

        /// <summary>
        /// The identifier says RemoveSymbol, matching the display name rather than the class name.
        /// </summary>
        public override string ID => "Action.RemoveSymbol";

        public override string DisplayName => StringTranslator.T("Remove symbol", "Workspace");

        public override string DisplayShortDescription => StringTranslator.T("Remove the symbol for the current word.", "Workspace");

        public override string DisplayDescription => StringTranslator.T("Remove the symbol for the current word in the writing area.", "Workspace");

        /// <summary>
        /// No SortIndex override here, so that value comes from CommandDefinition.
        /// </summary>
        public override CommandCategory Category => CommandCategories.WorkspaceEditing;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Sealed, so subclasses cannot change the symbol; the language argument is not used.
            yield return "symbol_clear.wmf";
        }

        private ClearSymbolCommandDefinition()
        {
        }
    }
}
