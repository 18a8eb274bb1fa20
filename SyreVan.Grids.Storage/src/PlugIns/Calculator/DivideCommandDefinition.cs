/*
 * Defines the calculator's divide command as one shared instance. It has a fixed ID, a name and
 * description translated under "Calculator", and one symbol file. The category and execution type
 * come from CalculatorCommandDefinitionBase.
 */
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Calculator
{
    public class DivideCommandDefinition : CalculatorCommandDefinitionBase
    {
        private static DivideCommandDefinition _instance;
        /// <summary>
        /// Built on first access and reused afterwards; the private constructor leaves this as the
        /// only source.
        /// </summary>
        public static DivideCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new DivideCommandDefinition()); }
        }

        public override string ID
        {
            get { return "Calculator.Divide"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Divide", "Calculator"); }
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
            get { return StringTranslator.T("Divide one number by another in the calculator.", "Calculator"); }
        }

        /// <summary>
        /// The language is ignored; the same symbol name is yielded for every language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "divide.wmf";
        }

        private DivideCommandDefinition()
        {
        }
    }
}
