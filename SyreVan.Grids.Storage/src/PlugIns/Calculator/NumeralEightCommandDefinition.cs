/*
 * Defines the calculator's eight key as a lazily built shared instance. It passes the name
 * "Eight", translated once at construction, and the character "8" to NumericCommandDefinitionBase,
 * which derives the texts and the symbol 8.wmf from them.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Calculator
{
    public class NumeralEightCommandDefinition : NumericCommandDefinitionBase
    {
        private static NumeralEightCommandDefinition _instance;
        public static NumeralEightCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new NumeralEightCommandDefinition()); }
        }

        public override string ID
        {
            get { return "Calculator.Eight"; }
        }

        private NumeralEightCommandDefinition()
            : base(StringTranslator.T("Eight", "Calculator"), "8")
        {
        }
    }
}
