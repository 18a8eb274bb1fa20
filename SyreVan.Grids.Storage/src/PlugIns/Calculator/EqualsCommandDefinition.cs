/*
 * Defines the calculator's equals command as one shared instance. It has a fixed ID, a name and
 * description translated under "Calculator", and one symbol file. The category and execution type
 * come from CalculatorCommandDefinitionBase.
 */
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Calculator
{
    public class EqualsCommandDefinition : CalculatorCommandDefinitionBase
    {
        private static EqualsCommandDefinition _instance;
        /// <summary>
        /// Built on first access and reused afterwards; the private constructor leaves this as the
        /// only source.
        /// </summary>
        public static EqualsCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new EqualsCommandDefinition()); }
        }

        public override string ID
        {
            get { return "Calculator.Equals"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Equals", "Calculator"); }
        }

        /// <summary>
        /// Returns the long description, so both texts stay identical.
        /// </summary>
        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Calculate the solution to the sum in the calculator.", "Calculator"); }
        }

        /// <summary>
        /// The language is ignored; the same symbol name is yielded for every language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "equals.wmf";
        }

        private EqualsCommandDefinition()
        {
        }
    }
}
