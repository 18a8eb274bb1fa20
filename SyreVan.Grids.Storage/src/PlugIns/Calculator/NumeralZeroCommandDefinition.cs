/*
 * Defines the calculator's zero key as a lazily built shared instance. It passes the name "Zero",
 * translated once at construction, and the character "0" to NumericCommandDefinitionBase, which
 * derives the texts and the symbol 0.wmf from them.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Calculator
{
    public class NumeralZeroCommandDefinition : NumericCommandDefinitionBase
    {
        private static NumeralZeroCommandDefinition _instance;
        public static NumeralZeroCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new NumeralZeroCommandDefinition()); }
        }

        public override string ID
        {
            get { return "Calculator.Zero"; }
        }

        private NumeralZeroCommandDefinition()
            : base(StringTranslator.T("Zero", "Calculator"), "0")
        {
        }
    }
}
