/*
 * Defines the calculator's decimal point command as a shared instance. Its symbol list depends on
 * the language: both the comma and the point symbols are yielded, with the one matching that
 * culture's decimal separator first.
 */
using System.Collections.Generic;
using System.Globalization;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Calculator
{
    public class DecimalPointCommandDefinition : CalculatorCommandDefinitionBase
    {
        private static DecimalPointCommandDefinition _instance;
        public static DecimalPointCommandDefinition Instance
        {
            // Built on first access and reused afterwards; the constructor is private.
            get { return _instance ?? (_instance = new DecimalPointCommandDefinition()); }
        }

        public override string ID
        {
            get { return "Calculator.Clear"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Decimal Point", "Calculator"); }
        }

        public override string DisplayShortDescription
        {
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return StringTranslator.T("Insert a decimal point into the calculator.", "Calculator"); }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // A null or empty language puts the point symbol first. Otherwise the language string
            // becomes a CultureInfo. For example, "de-DE" has the separator "," so comma.wmf
            // leads, while "en-GB" has "." so decimal.wmf leads. Because this is an iterator, a
            // name that CultureInfo rejects throws only when enumeration starts.
            bool prioritiseComma = !string.IsNullOrEmpty(language) && new CultureInfo(language).NumberFormat.NumberDecimalSeparator == ",";
            
            // Both symbols are always yielded, and only their order changes with the language.
            yield return prioritiseComma ? "comma.wmf" : "decimal.wmf";
            yield return prioritiseComma ? "decimal.wmf" : "comma.wmf";
        }

        private DecimalPointCommandDefinition()
        {
        }
    }
}
