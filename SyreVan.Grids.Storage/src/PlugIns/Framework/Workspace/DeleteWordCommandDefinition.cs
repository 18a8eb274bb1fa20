/*
 * Defines the delete-word workspace action as an auto-repeatable singleton with translated texts,
 * sort index 5 and one symbol file, and gives it an extra sort order on one platform only.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public class DeleteWordCommandDefinition : CommandDefinition
    {
        private static DeleteWordCommandDefinition _instance;

        public static DeleteWordCommandDefinition Instance => _instance ?? (_instance = new DeleteWordCommandDefinition());

        public override string ID => "Action.DeleteWord";

        /// <summary>
        /// On iOSArm64 this returns 2; on every other platform it returns null, so the command gets
        /// no value for this ordering there.
        /// </summary>
        public override int? ReallyUsefulSortOrder => PlatformUtility.PlatformType == PlatformType.iOSArm64 ? (int?)2 : null;

        public override string DisplayName => StringTranslator.T("Delete word", "Workspace");

        public override string DisplayShortDescription => StringTranslator.T("Delete the current or previous word.", "Workspace");

        /// <summary>
        /// The description covers both cases: a cursor inside a word deletes that word, and a
        /// cursor just after a word deletes the previous one.
        /// </summary>
        public override string DisplayDescription => StringTranslator.T("Delete a word in the writing area.\n\nWhen the cursor is in a word, that word will be deleted.  When the cursor is just after a word, the previous word will be deleted.", "Workspace");

        public override CommandCategory Category => CommandCategories.WorkspaceActions;

        /// <summary>
        /// Sits between delete-letter at 4 and delete-space at 6.
        /// </summary>
        public override int SortIndex => 5;

        public override bool IsValidAutoRepeatCommand => true;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Sealed single symbol, whatever the language.
            yield return "delete_word.wmf";
        }

        private DeleteWordCommandDefinition()
        {
        }
    }
}
