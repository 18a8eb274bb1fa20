/*
 * Defines the add-to-dictionary workspace editing command as a lazily created singleton with
 * translated texts, a fixed execution type and one symbol file.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public class AddToDictionaryCommandDefinition : CommandDefinition
    {
        private static AddToDictionaryCommandDefinition _instance;

        /// <summary>
        /// Created on first read and reused afterwards; the private constructor leaves Instance as
        /// the only way to obtain one.
        /// </summary>
        public static AddToDictionaryCommandDefinition Instance => _instance ?? (_instance = new AddToDictionaryCommandDefinition());

        public override string ID => "Action.AddToDictionary";

        /// <summary>
        /// Translated through StringTranslator on every read, with "Workspace" as the context.
        /// </summary>
        public override string DisplayName => StringTranslator.T("Add to dictionary", "Workspace");

        public override string DisplayShortDescription => StringTranslator.T("Add the current word to the dictionary.", "Workspace");

        public override string DisplayDescription => StringTranslator.T("Add the word at the text cursor to the dictionary.\n\nWords in the dictionary are used for prediction and spelling.", "Workspace");

        public override CommandCategory Category => CommandCategories.WorkspaceEditing;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // The parameters are never read, so every call gets the same execution type.
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "dictionary_plus.wmf";
        }

        private AddToDictionaryCommandDefinition()
        {
        }
    }
}
