/*
 * Defines the calculator's add command as one shared instance. It has a fixed ID, a name and
 * description translated under the "Calculator" context, and one symbol file. The category and
 * execution type come from CalculatorCommandDefinitionBase.
 */
using System.Collections.Generic;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Calculator
{
    public class AddCommandDefinition : CalculatorCommandDefinitionBase
    {
        private static AddCommandDefinition _instance;
        /// <summary>
        /// Built on first access and reused afterwards; the private constructor makes this the only
        /// source.
        /// </summary>
        public static AddCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new AddCommandDefinition()); }
        }

        public override string ID
        {
            get { return "Calculator.Add"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Add", "Calculator"); }
        }

        /// <summary>
        /// Returns the long description, so the two texts are always identical and are edited in
        /// one place.
        /// </summary>
        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Add two numbers together in the calculator.", "Calculator"); }
        }

        /// <summary>
        /// The language is ignored; every language gets the same single symbol name.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return "add.wmf";
        }

        private AddCommandDefinition()
        {
        }
    }
}
