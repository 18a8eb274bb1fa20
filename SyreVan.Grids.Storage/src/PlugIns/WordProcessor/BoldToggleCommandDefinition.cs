/*
 * Defines the shared bold toggle for the document editor. It supplies the ID, category and symbol,
 * plus display texts for the command, its colour indicator and its two states: "Bold text" when on
 * and "Normal text" when off. It leaves its execution type to ToggleCommandDefinition. Instance
 * builds the only object on first access and returns that same object afterwards.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.WordProcessor
{
    public class BoldToggleCommandDefinition : ToggleCommandDefinition
    {
        private static BoldToggleCommandDefinition _instance;

        public static BoldToggleCommandDefinition Instance
        {
            get
            {
                return _instance ?? (_instance = new BoldToggleCommandDefinition());
            }
        }

        private BoldToggleCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "TextEditor.Bold"; }
        }

        public override string DisplayName
        {
            get { return T("Bold", "Word Processor"); }
        }

        public override string DisplayDescription
        {
            // The "\n\n" sets the note about cells changing colour apart as its own paragraph.
            get { return T("Toggle bold text in the document editor.\n\nCells with this command can change colour when text is bold.", "Word Processor"); }
        }
        public override string DisplayIndicatorDescription
        {
            get { return T("Change colour when text is bold.", "Word Processor"); }
        }
        public override string DisplayShortDescription
        {
            get { return T("Make text bold.", "Word Processor"); }
        }

        public override string OnOptionText
        {
            // Label for the on state, while OffOptionText uses "Normal text", the same wording as
            // ItalicToggleCommandDefinition.
            get { return T("Bold text", "Word Processor"); }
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
            // The name is hyphenated, unlike the underscored alignment symbols, and the language
            // argument is not used.
            yield return "style-bold.wmf";
        }
    }
}
