/*
 * Defines the shared right-alignment command for the document editor as an indicator command. Next
 * to the ID, category, symbol and display texts, it gives DisplayIndicatorDescription for cells
 * that change colour while text is right-aligned. It reports
 * SynchronousSingleActivationNonBlocking, matching the other alignment commands. Because it
 * inherits from IndicatorCommandDefinition rather than WordProcessorCommandDefinitionBase, it
 * states that value itself. Instance makes the single object on its first read.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.WordProcessor
{
    public class AlignRightCommandDefinition : IndicatorCommandDefinition
    {
        private static AlignRightCommandDefinition _instance;

        public static AlignRightCommandDefinition Instance 
        {
            get { return _instance ?? (_instance = new AlignRightCommandDefinition()); }
        }

        private AlignRightCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "TextEditor.AlignRight"; }
        }

        public override string DisplayName
        {
            get { return T("Right", "Word Processor"); }
        }

        public override string DisplayDescription
        {
            // The "\n\n" places a blank line between the alignment action and the colour-change
            // note.
            get { return T("Align text to the right in the document editor.\n\nCells with this command can change colour when text is aligned to the right.", "Word Processor"); }
        }

        public override string DisplayIndicatorDescription
        {
            get { return T("Change colour when text is aligned to the right.", "Word Processor"); }
        }

        public override string DisplayShortDescription
        {
            get { return T("Align text to the right.", "Word Processor"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.WordProcessor; }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // Same value the other two alignment commands return.
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // Every language receives this one symbol.
            yield return "align_right.wmf";
        }
    }
}
