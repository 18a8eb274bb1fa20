/*
 * Defines the shared command that selects the next document in the documents cell. It supplies the
 * ID, display texts and symbol, files the command under WordProcessorDocuments, and allows
 * auto-repeat. It keeps the SynchronousSingleActivationNonBlocking execution type of
 * WordProcessorCommandDefinitionBase. Instance makes the single object lazily and reuses it.
 */
using System.Collections.Generic;
using SyreVan.Symbols;
using SyreVan.Grids.Storage.Grid3.Common;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.WordProcessor
{
    public class NextCommandDefinition : WordProcessorCommandDefinitionBase
    {
        private static NextCommandDefinition _instance;

        public static NextCommandDefinition Instance 
        {
            get { return _instance ?? (_instance = new NextCommandDefinition()); }
        }

        private NextCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "TextEditor.Next"; }
        }

        public override CommandCategory Category
        {
            // Overrides the base's WordProcessor category so Next sits with the other document
            // commands.
            get { return CommandCategories.WordProcessorDocuments; }
        }

        public override string DisplayName
        {
            get { return T("Next", "Word Processor"); }
        }

        public override string DisplayShortDescription
        {
            get { return T("Next document.", "Word Processor"); }
        }

        public override string DisplayDescription
        {
            get { return T("Select the next document in the documents cell.  The document will be displayed in the document editor.", "Word Processor"); }
        }

        public override bool IsValidAutoRepeatCommand
        {
            // Lets the command repeat automatically, as PreviousCommandDefinition does.
            get { return true; }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Paired with PreviousCommandDefinition's "arrow_up.wmf"; the language is ignored.
            yield return "arrow_down.wmf";
        }
    }
}
