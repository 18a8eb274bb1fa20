/*
 * Defines the calculator's nine key as a lazily built shared instance. It passes the name "Nine",
 * translated once at construction, and the character "9" to NumericCommandDefinitionBase, which
 * derives the texts and the symbol 9.wmf from them.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Calculator
{
    public class NumeralNineCommandDefinition : NumericCommandDefinitionBase
    {
        private static NumeralNineCommandDefinition _instance;
        public static NumeralNineCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new NumeralNineCommandDefinition()); }
        }

        public override string ID
        {
            get { return "Calculator.Nine"; }
        }

        private NumeralNineCommandDefinition()
            : base(StringTranslator.T("Nine", "Calculator"), "9")
        {
        }
    }
}
