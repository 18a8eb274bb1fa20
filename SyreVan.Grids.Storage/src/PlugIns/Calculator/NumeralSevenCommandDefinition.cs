/*
 * Defines the calculator's seven key as a lazily built shared instance. It passes the name
 * "Seven", translated once at construction, and the character "7" to NumericCommandDefinitionBase,
 * which derives the texts and the symbol 7.wmf from them.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Calculator
{
    public class NumeralSevenCommandDefinition : NumericCommandDefinitionBase
    {
        private static NumeralSevenCommandDefinition _instance;
        public static NumeralSevenCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new NumeralSevenCommandDefinition()); }
        }

        public override string ID
        {
            get { return "Calculator.Seven"; }
        }

        private NumeralSevenCommandDefinition()
            : base(StringTranslator.T("Seven", "Calculator"), "7")
        {
        }
    }
}
