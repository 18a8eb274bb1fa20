/*
 * Defines the delete-space command as a singleton workspace action that may auto-repeat, with
 * translated texts, sort index 6 and one symbol file.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public class DeleteSpaceCommandDefinition : CommandDefinition
    {
        private static DeleteSpaceCommandDefinition _instance;

        public static DeleteSpaceCommandDefinition Instance => _instance ?? (_instance = new DeleteSpaceCommandDefinition());

        public override string ID => "Action.DeleteSpace";

        public override string DisplayName => StringTranslator.T("Delete space", "Workspace");

        public override string DisplayShortDescription => StringTranslator.T("Delete a space.", "Workspace");

        /// <summary>
        /// The description tells users the command does nothing when the character before the
        /// cursor is not a space.
        /// </summary>
        public override string DisplayDescription => StringTranslator.T("Delete a space in the writing area.\n\nIf the character before the cursor is not a space, this command has no effect.", "Workspace");

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        public override CommandCategory Category => CommandCategories.WorkspaceActions;

        /// <summary>
        /// Follows delete-letter at 4 and delete-word at 5 in this set's ordering values.
        /// </summary>
        public override int SortIndex => 6;

        /// <summary>
        /// Allows automatic repetition like the other delete commands here.
        /// </summary>
        public override bool IsValidAutoRepeatCommand => true;

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Sealed, returning the same file for any language.
            yield return "delete_space.wmf";
        }

        private DeleteSpaceCommandDefinition()
        {
        }
    }
}
