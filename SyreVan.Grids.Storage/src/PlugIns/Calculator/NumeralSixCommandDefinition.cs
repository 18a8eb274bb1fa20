/*
 * Defines the calculator's six key as a lazily built shared instance. It passes the name "Six",
 * translated once at construction, and the character "6" to NumericCommandDefinitionBase, which
 * derives the texts and the symbol 6.wmf from them.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Calculator
{
    public class NumeralSixCommandDefinition : NumericCommandDefinitionBase
    {
        private static NumeralSixCommandDefinition _instance;
        public static NumeralSixCommandDefinition Instance
        {
            get { return _instance ?? (_instance = new NumeralSixCommandDefinition()); }
        }

        public override string ID
        {
            get { return "Calculator.Six"; }
        }

        private NumeralSixCommandDefinition()
            : base(StringTranslator.T("Six", "Calculator"), "6")
        {
        }
    }
}
