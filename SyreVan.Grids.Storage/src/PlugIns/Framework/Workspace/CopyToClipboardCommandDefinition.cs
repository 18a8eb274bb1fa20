/*
 * Defines the copy-to-clipboard editing command as a singleton with translated texts, a fixed
 * execution type and one symbol file.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Framework.Workspace
{
    public class CopyToClipboardCommandDefinition : CommandDefinition
    {
        private static CopyToClipboardCommandDefinition _instance;

        /// <summary>
        /// Created on first access and then shared; the private constructor blocks any other
        /// instance.
        /// </summary>
        public static CopyToClipboardCommandDefinition Instance => _instance ?? (_instance = new CopyToClipboardCommandDefinition());

        public override string ID => "Action.Copy";

        public override string DisplayName => StringTranslator.T("Copy", "Workspace");

        public override string DisplayShortDescription => StringTranslator.T("Copy to clipboard.", "Workspace");

        public override string DisplayDescription => StringTranslator.T("Copy the text from the writing area to the clipboard.", "Workspace");

        public override CommandCategory Category => CommandCategories.WorkspaceEditing;

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // The parameters are never read, so even a null dictionary gives the same result.
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // One symbol file for every language.
            yield return "copy.wmf";
        }

        private CopyToClipboardCommandDefinition()
        {
        }
    }
}
