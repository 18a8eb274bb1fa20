/*
 * Defines the shared underline toggle for the document editor. It supplies the ID, category and
 * symbol, plus display texts for the command, its colour indicator and its two states. Unlike the
 * bold and italic toggles, its off label is "Remove underline" rather than "Normal text". Instance
 * creates the only object on first access and returns that same object on later reads.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.WordProcessor
{
    public class UnderlineToggleCommandDefinition : ToggleCommandDefinition
    {
        private static UnderlineToggleCommandDefinition _instance;

        public static UnderlineToggleCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new UnderlineToggleCommandDefinition());
            }
        }

        private UnderlineToggleCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "TextEditor.Underline"; }
        }

        public override string DisplayName
        {
            get { return T("Underline", "Word Processor"); }
        }

        public override string DisplayDescription
        {
            // The "\n\n" leaves a blank line before the note about cells changing colour.
            get { return T("Toggle underlined text in the document editor.\n\nCells with this command can change colour when text is underlined.", "Word Processor"); }
        }
        public override string DisplayIndicatorDescription
        {
            get { return T("Change colour when text is underlined.", "Word Processor"); }
        }
        public override string DisplayShortDescription
        {
            get { return T("Underline text.", "Word Processor"); }
        }

        public override string OnOptionText
        {
            // The on label repeats DisplayName, and the off label reads "Remove underline".
            get { return T("Underline", "Word Processor"); }
        }

        public override string OffOptionText
        {
            get { return T("Remove underline", "Word Processor"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.WordProcessor; }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Hyphenated like the bold and italic symbols; the language argument is not used.
            yield return "style-underline.wmf";
        }
    }
}
