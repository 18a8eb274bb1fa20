/*
 * Describes the calculator's subtract command: a fixed ID, translated display text and a symbol
 * file name, exposed through one shared instance.
 */
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Calculator
{
    public class SubtractCommandDefinition : CalculatorCommandDefinitionBase
    {
        private static SubtractCommandDefinition _instance;
        public static SubtractCommandDefinition Instance
        {
            // The instance is created on the first read and reused afterward; the private
            // constructor leaves this as the only way to obtain one.
            get { return _instance ?? (_instance = new SubtractCommandDefinition()); }
        }

        public override string ID
        {
            get { return "Calculator.Subtract"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Subtract", "Calculator"); }
        }

        public override string DisplayShortDescription
        {
            // The short description reuses the full description text.
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Subtract one number from another in the calculator.", "Calculator"); }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // The same symbol file is returned whatever the language argument.
            yield return "subtract.wmf";
        }

        private SubtractCommandDefinition()
        {
        }
    }
}
