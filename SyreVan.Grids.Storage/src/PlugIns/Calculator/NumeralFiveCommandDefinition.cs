/*
 * Defines the calculator's five key as a lazily built shared instance. It passes the name "Five",
 * translated once at construction, and the character "5" to NumericCommandDefinitionBase, which
 * derives the texts and the symbol 5.wmf from them.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Calculator
{
    public class NumeralFiveCommandDefinition : NumericCommandDefinitionBase
    {
        private static NumeralFiveCommandDefinition _instance;
        public static NumeralFiveCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new NumeralFiveCommandDefinition()); }
        }

        public override string ID
        {
            get { return "Calculator.Five"; }
        }

        private NumeralFiveCommandDefinition()
            : base(StringTranslator.T("Five", "Calculator"), "5")
        {
        }
    }
}
