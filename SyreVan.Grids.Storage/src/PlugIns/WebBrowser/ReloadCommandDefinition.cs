/*
 * Defines the command that refreshes the current web page. It does not override Category, so it
 * gets whatever WebBrowserCommandDefinition returns, and its sort index of 6 is higher than
 * NavigateUrlCommandDefinition's 1.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class ReloadCommandDefinition : WebBrowserCommandDefinition
    {
        private static ReloadCommandDefinition _instance;

        public static ReloadCommandDefinition Instance => _instance ?? (_instance = new ReloadCommandDefinition());

        public override string ID => "WebBrowser.Reload";

        public override string DisplayName => StringTranslator.T("Reload", @"Web Browser Navigation Commands");

        public override string DisplayShortDescription => StringTranslator.T("Reload web page.", @"Web Browser Navigation Commands");

        public override string DisplayDescription => StringTranslator.T("Refresh the current web page.", @"Web Browser Navigation Commands");

        public override int SortIndex => 6;

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // The language argument is not used, so the symbol never changes.
            yield return @"refresh.wmf";
        }

        private ReloadCommandDefinition()
        {
        }
    }
}
