/*
 * Defines the calculator's four key as a lazily built shared instance. It passes the name "Four",
 * translated once at construction, and the character "4" to NumericCommandDefinitionBase, which
 * derives the texts and the symbol 4.wmf from them.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Calculator
{
    public class NumeralFourCommandDefinition : NumericCommandDefinitionBase
    {
        private static NumeralFourCommandDefinition _instance;
        public static NumeralFourCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new NumeralFourCommandDefinition()); }
        }

        public override string ID
        {
            get { return "Calculator.Four"; }
        }

        private NumeralFourCommandDefinition()
            : base(StringTranslator.T("Four", "Calculator"), "4")
        {
        }
    }
}
