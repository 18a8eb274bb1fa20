/*
 * Defines the shared centre-alignment command for the document editor as an indicator command.
 * Besides the ID, category, symbol and display texts, it supplies DisplayIndicatorDescription for
 * cells that change colour while text is centred. It returns
 * SynchronousSingleActivationNonBlocking, the same value WordProcessorCommandDefinitionBase gives.
 * It declares that value itself because it derives from IndicatorCommandDefinition, not that base.
 * Instance creates the single object on first access.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.WordProcessor
{
    public class AlignCentreCommandDefinition : IndicatorCommandDefinition
    {
        private static AlignCentreCommandDefinition _instance;

        public static AlignCentreCommandDefinition Instance 
        {
            get { return _instance ?? (_instance = new AlignCentreCommandDefinition()); }
        }

        private AlignCentreCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "TextEditor.AlignCentre"; }
        }

        public override string DisplayName
        {
            get { return T("Centre", "Word Processor"); }
        }

        public override string DisplayDescription
        {
            // The "\n\n" leaves a blank line between the action and the note about the colour
            // change.
            get { return T("Align text to the centre in the document editor.\n\nCells with this command can change colour when text is aligned to the centre.", "Word Processor"); }
        }

        public override string DisplayIndicatorDescription
        {
            get { return T("Change colour when text is aligned to the centre.", "Word Processor"); }
        }

        public override string DisplayShortDescription
        {
            get { return T("Align text to the centre.", "Word Processor"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.WordProcessor; }
        }

        public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
        {
            // Declared here rather than inherited, because the class does not derive from
            // WordProcessorCommandDefinitionBase.
            return CommandExecutionType.SynchronousSingleActivationNonBlocking;
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // The same symbol for every language.
            yield return "align_centre.wmf";
        }
    }
}
