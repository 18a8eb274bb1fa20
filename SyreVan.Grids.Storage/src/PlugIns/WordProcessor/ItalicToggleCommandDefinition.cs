/*
 * Defines the shared italic toggle for the document editor: its ID, category and symbol, and
 * display texts for the command, its colour indicator and its on and off states. The on state is
 * labelled "Italic text" and the off state "Normal text". Instance creates the single object on
 * its first read and keeps returning it. Apart from the texts, ID and symbol, it matches the bold
 * and underline toggles.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.WordProcessor
{
    public class ItalicToggleCommandDefinition : ToggleCommandDefinition
    {
        private static ItalicToggleCommandDefinition _instance;

        public static ItalicToggleCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new ItalicToggleCommandDefinition());
            }
        }

        private ItalicToggleCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "TextEditor.Italic"; }
        }

        public override string DisplayName
        {
            get { return T("Italic", "Word Processor"); }
        }

        public override string DisplayDescription
        {
            // The "\n\n" splits the toggle action from the note about cells changing colour.
            get { return T("Toggle italic text in the document editor.\n\nCells with this command can change colour when text is italic.", "Word Processor"); }
        }
        public override string DisplayIndicatorDescription
        {
            get { return T("Change colour when text is italic.", "Word Processor"); }
        }
        public override string DisplayShortDescription
        {
            get { return T("Italicize text.", "Word Processor"); }
        }

        public override string OnOptionText
        {
            // Label for the on state; the off label "Normal text" is the same as in
            // BoldToggleCommandDefinition.
            get { return T("Italic text", "Word Processor"); }
        }

        public override string OffOptionText
        {
            get { return T("Normal text", "Word Processor"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.WordProcessor; }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Hyphenated like the other style symbols; the language is ignored.
            yield return "style-italic.wmf";
        }
    }
}
