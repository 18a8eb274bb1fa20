/*
 * Defines the shared "WebBrowser.ExecuteJavaScript" command in the accessible websites category,
 * adding its ID, display texts and symbol on top of JavaScriptCommandDefinition. Instance builds
 * the single object on first use and reuses it afterwards. The private constructor stops other
 * code from creating further instances.
 */
using System.Collections.Generic;
using SyreVan.Symbols;
using SyreVan.Grids.Storage.Grid3.Common;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class ExecuteJavaScriptCommandDefinition : JavaScriptCommandDefinition
    {
        private static ExecuteJavaScriptCommandDefinition _instance;

        public static ExecuteJavaScriptCommandDefinition Instance 
        {
            get { return _instance ?? (_instance = new ExecuteJavaScriptCommandDefinition()); }
        }

        private ExecuteJavaScriptCommandDefinition()
        {
        }

        public override string ID
        {
            get { return "WebBrowser.ExecuteJavaScript"; }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.WebBrowserAccessibleWebsites; }
        }

        public override string DisplayName
        {
            get { return T("Activate", "Web Browser Accessible Websites"); }
        }

        public override string DisplayDescription
        {
            get { return T("Execute command.", "Web Browser Accessible Websites"); }
        }

        public override string DisplayShortDescription
        {
            // Returns DisplayDescription, so both descriptions read "Execute command.".
            get { return DisplayDescription; }
        }

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // The same symbol ActivateElementCommandDefinition uses, for every language.
            yield return "chevron_next.wmf";
        }
    }
}
