/*
 * Defines the shared command that selects the previous document in the documents cell. It gives
 * the ID, display texts and symbol, places the command in WordProcessorDocuments, and permits
 * auto-repeat. The SynchronousSingleActivationNonBlocking execution type comes from
 * WordProcessorCommandDefinitionBase. Instance creates the single object the first time it is
 * read.
 */
using System.Collections.Generic;
using SyreVan.Symbols;
using SyreVan.Grids.Storage.Grid3.Common;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.WordProcessor
{
    public class PreviousCommandDefinition : WordProcessorCommandDefinitionBase
    {
        private static PreviousCommandDefinition _instance;

        public static PreviousCommandDefinition Instance 
        {
            get { return _instance ?? (_instance = new PreviousCommandDefinition()); }
        }

        private PreviousCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "TextEditor.Previous"; }
        }

        public override CommandCategory Category
        {
            // Replaces the inherited WordProcessor category, putting Previous beside Next, New and
            // Delete.
            get { return CommandCategories.WordProcessorDocuments; }
        }

        public override string DisplayName
        {
            get { return T("Previous", "Word Processor"); }
        }

        public override string DisplayShortDescription
        {
            get { return T("Previous document.", "Word Processor"); }
        }

        public override string DisplayDescription
        {
            get { return T("Select the previous document in the documents cell.  The document will be displayed in the document editor.", "Word Processor"); }
        }

        public override bool IsValidAutoRepeatCommand
        {
            // Allows automatic repetition, matching NextCommandDefinition.
            get { return true; }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Counterpart of NextCommandDefinition's "arrow_down.wmf"; every language gets this
            // symbol.
            yield return "arrow_up.wmf";
        }
    }
}
