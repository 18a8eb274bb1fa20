/*
 * Defines the calculator's two key as a lazily built shared instance. It passes the name "Two",
 * translated once at construction, and the character "2" to NumericCommandDefinitionBase, which
 * derives the texts and the symbol 2.wmf from them.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Calculator
{
    public class NumeralTwoCommandDefinition : NumericCommandDefinitionBase
    {
        private static NumeralTwoCommandDefinition _instance;
        public static NumeralTwoCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new NumeralTwoCommandDefinition()); }
        }

        public override string ID
        {
            get { return "Calculator.Two"; }
        }

        private NumeralTwoCommandDefinition()
            : base(StringTranslator.T("Two", "Calculator"), "2")
        {
        }
    }
}
