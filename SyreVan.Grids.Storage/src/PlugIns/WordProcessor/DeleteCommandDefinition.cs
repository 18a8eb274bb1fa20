/*
 * Defines the shared command that deletes the document selected in the documents cell, supplying
 * its ID, display texts and symbol. It takes the SynchronousSingleActivationNonBlocking execution
 * type from WordProcessorCommandDefinitionBase. It overrides the category to
 * WordProcessorDocuments. Instance creates the one object lazily.
 */
using System.Collections.Generic;
using SyreVan.Symbols;
using SyreVan.Grids.Storage.Grid3.Common;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.WordProcessor
{
    public class DeleteCommandDefinition : WordProcessorCommandDefinitionBase
    {
        private static DeleteCommandDefinition _instance;

        public static DeleteCommandDefinition Instance 
        {
            get { return _instance ?? (_instance = new DeleteCommandDefinition()); }
        }

        private DeleteCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "TextEditor.Delete"; }
        }

        public override CommandCategory Category
        {
            // Replaces the base's WordProcessor category, grouping Delete with the New, Next and
            // Previous commands.
            get { return CommandCategories.WordProcessorDocuments; }
        }

        public override string DisplayName
        {
            get { return T("Delete", "Word Processor"); }
        }

        public override string DisplayShortDescription
        {
            get { return T("Delete document.", "Word Processor"); }
        }

        public override string DisplayDescription
        {
            get { return T("Delete the document selected in the documents cell.", "Word Processor"); }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // The same symbol for all languages.
            yield return "cross.wmf";
        }
    }
}
