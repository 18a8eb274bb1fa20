/*
 * Defines the backspace command as a singleton workspace action that may auto-repeat, with
 * translated texts, sort index 4 and one symbol file.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public class DeleteLetterCommandDefinition : CommandDefinition
    {
        private static DeleteLetterCommandDefinition _instance;

        public static DeleteLetterCommandDefinition Instance => _instance ?? (_instance = new DeleteLetterCommandDefinition());

        public override string ID => "Action.DeleteLetter";

        /// <summary>
        /// The displayed name is "Backspace" while the identifier stays "Action.DeleteLetter".
        /// </summary>
        public override string DisplayName => StringTranslator.T("Backspace", "Workspace");

        public override string DisplayShortDescription => StringTranslator.T("Delete a letter.", "Workspace");

        public override string DisplayDescription => StringTranslator.T("Delete a letter from the writing area.\n\nThe letter, number or punctuation mark before the cursor will be deleted.", "Workspace");

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        public override CommandCategory Category => CommandCategories.WorkspaceActions;

        /// <summary>
        /// Lowest sort index among the workspace actions in this set, which use 4, 5, 6, 10 and 13.
        /// </summary>
        public override int SortIndex => 4;

        /// <summary>
        /// Allows automatic repetition, as delete-word and delete-space also do.
        /// </summary>
        public override bool IsValidAutoRepeatCommand => true;

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Sealed single symbol, independent of the language argument.
            yield return "delete_letter.wmf";
        }

        private DeleteLetterCommandDefinition()
        {
        }
    }
}
