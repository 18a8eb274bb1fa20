/*
 * Defines the shared web browser command with ID "WebBrowser.ActivateElement": its category,
 * display texts, sort position and symbol. The single instance is made on the first read of
 * Instance and reused after that. The private constructor leaves Instance as the only way to
 * obtain one.
 */
using System.Collections.Generic;
using SyreVan.Symbols;
using SyreVan.Grids.Storage.Grid3.Common;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class ActivateElementCommandDefinition : WebBrowserCommandDefinition
    {
        private static ActivateElementCommandDefinition _instance;

        public static ActivateElementCommandDefinition Instance 
        {
            get { return _instance ?? (_instance = new ActivateElementCommandDefinition()); }
        }

        private ActivateElementCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "WebBrowser.ActivateElement"; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.WebBrowserLinks; }
        }

        public override string DisplayName
        {
            get { return T("Activate link", "Web Browser Navigation Commands"); }
        }

        public override string DisplayShortDescription
        {
            // Returns the full description, so the short and long texts are the same string.
            get { return DisplayDescription; }
        }

        public override string DisplayDescription
        {
            get { return T("Activate the highlighted webpage link.", "Web Browser Navigation Commands"); }
        }

        public override int SortIndex => 20;

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // The language argument is not used, so every language gets this one symbol file.
            yield return "chevron_next.wmf";
        }
    }
}
