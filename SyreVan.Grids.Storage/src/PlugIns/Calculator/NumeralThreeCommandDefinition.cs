/*
 * Defines the calculator's three key as a lazily built shared instance. It passes the name
 * "Three", translated once at construction, and the character "3" to NumericCommandDefinitionBase,
 * which derives the texts and the symbol 3.wmf from them.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Calculator
{
    public class NumeralThreeCommandDefinition : NumericCommandDefinitionBase
    {
        private static NumeralThreeCommandDefinition _instance;
        public static NumeralThreeCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new NumeralThreeCommandDefinition()); }
        }

        public override string ID
        {
            get { return "Calculator.Three"; }
        }

        private NumeralThreeCommandDefinition()
            : base(StringTranslator.T("Three", "Calculator"), "3")
        {
        }
    }
}
