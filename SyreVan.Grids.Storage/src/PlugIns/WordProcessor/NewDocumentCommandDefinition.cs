/*
 * Defines the shared command that creates a new document. Its description says the document is
 * added to the documents cell and opened in the editor. It supplies the ID, display texts and
 * symbol, and it uses the WordProcessorDocuments category instead of the base's WordProcessor.
 * Execution is SynchronousSingleActivationNonBlocking, inherited from
 * WordProcessorCommandDefinitionBase. Instance builds the one object on first access.
 */
using System.Collections.Generic;
using SyreVan.Symbols;
using SyreVan.Grids.Storage.Grid3.Common;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.WordProcessor
{
    public class NewDocumentCommandDefinition : WordProcessorCommandDefinitionBase
    {
        private static NewDocumentCommandDefinition _instance;

        public static NewDocumentCommandDefinition Instance 
        {
            get { return _instance ?? (_instance = new NewDocumentCommandDefinition()); }
        }

        private NewDocumentCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "TextEditor.New"; }
        }

        public override CommandCategory Category
        {
            // Groups New with Delete, Next and Previous rather than the base's WordProcessor
            // category.
            get { return CommandCategories.WordProcessorDocuments; }
        }

        public override string DisplayName
        {
            get { return T("New", "Word Processor"); }
        }

        public override string DisplayShortDescription
        {
            get { return T("New document.", "Word Processor"); }
        }

        public override string DisplayDescription
        {
            get { return T("Create a new document.\n\nThis will be added to the documents cell and opened in the document editor.", "Word Processor"); }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // The language argument is unused, so the symbol is the same everywhere.
            yield return "add.wmf";
        }
    }
}
