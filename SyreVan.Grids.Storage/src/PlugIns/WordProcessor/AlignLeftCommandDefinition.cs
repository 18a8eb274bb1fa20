/*
 * Defines the shared left-alignment command for the document editor. It is an indicator command,
 * so DisplayIndicatorDescription covers cells that change colour while text is left-aligned. It
 * runs as SynchronousSingleActivationNonBlocking, like the centre and right alignment commands.
 * The value is stated in this class because IndicatorCommandDefinition, not
 * WordProcessorCommandDefinitionBase, is its parent. Instance lazily creates and then reuses the
 * one object.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.WordProcessor
{
    public class AlignLeftCommandDefinition : IndicatorCommandDefinition
    {
        private static AlignLeftCommandDefinition _instance;

        public static AlignLeftCommandDefinition Instance 
        {
            get { return _instance ?? (_instance = new AlignLeftCommandDefinition()); }
        }

        private AlignLeftCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "TextEditor.AlignLeft"; }
        }

        public override string DisplayName
        {
            get { return T("Left", "Word Processor"); }
        }

        public override string DisplayDescription
        {
            // The "\n\n" splits the text into two paragraphs: the action, then the colour-change
            // note.
            get { return T("Align text to the left in the document editor.\n\nCells with this command can change colour when text is aligned to the left.", "Word Processor"); }
        }

        public override string DisplayIndicatorDescription
        {
            get { return T("Change colour when text is aligned to the left.", "Word Processor"); }
        }

        public override string DisplayShortDescription
        {
            get { return T("Align text to the left.", "Word Processor"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.WordProcessor; }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // Same value as AlignCentreCommandDefinition and AlignRightCommandDefinition.
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // The language argument is ignored, so the symbol never varies.
            yield return "align_left.wmf";
        }
    }
}
