/*
 * Defines the calculator's multiply command as one shared instance. It has a fixed ID, a name and
 * description translated under "Calculator", and one symbol file. The category and execution type
 * come from CalculatorCommandDefinitionBase.
 */
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Calculator
{
    public class MultiplyCommandDefinition : CalculatorCommandDefinitionBase
    {
        private static MultiplyCommandDefinition _instance;
        /// <summary>
        /// Built on first access and reused afterwards; the private constructor leaves this as the
        /// only source.
        /// </summary>
        public static MultiplyCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new MultiplyCommandDefinition()); }
        }

        public override string ID
        {
            get { return "Calculator.Multiply"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Multiply", "Calculator"); }
        }

        /// <summary>
        /// Returns the long description, so both texts stay identical and change together.
        /// </summary>
        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Multiply two numbers together in the calculator.", "Calculator"); }
        }

        /// <summary>
        /// The language is ignored; the same symbol name is yielded for every language.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "multiply.wmf";
        }

        private MultiplyCommandDefinition()
        {
        }
    }
}
