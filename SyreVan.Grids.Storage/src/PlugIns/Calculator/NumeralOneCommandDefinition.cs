/*
 * Defines the calculator's one key as a lazily built shared instance. It passes the name "One",
 * translated once at construction, and the character "1" to NumericCommandDefinitionBase, which
 * derives the texts and the symbol 1.wmf from them.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Calculator
{
    public class NumeralOneCommandDefinition : NumericCommandDefinitionBase
    {
        private static NumeralOneCommandDefinition _instance;
        public static NumeralOneCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new NumeralOneCommandDefinition()); }
        }

        public override string ID
        {
            get { return "Calculator.One"; }
        }

        private NumeralOneCommandDefinition()
            : base(StringTranslator.T("One", "Calculator"), "1")
        {
        }
    }
}
