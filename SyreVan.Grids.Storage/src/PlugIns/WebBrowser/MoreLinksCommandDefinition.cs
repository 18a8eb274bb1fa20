/*
 * Defines the command that pages on to more links in auto content, supplying the translated
 * content name "links". It is filed in the links category and does not override the base class's
 * sort index.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class MoreLinksCommandDefinition : AutoContentPageCommandDefinition
    {
        private static MoreLinksCommandDefinition _instance;

        public static MoreLinksCommandDefinition Instance => _instance ?? (_instance = new MoreLinksCommandDefinition());

        public override string ID => "WebBrowser.MoreLinks";

        public override CommandCategory Category => CommandCategories.WebBrowserLinks;

        protected override string AutoContentName => StringTranslator.T("links", "Auto Content");

        private MoreLinksCommandDefinition()
        {
        }
    }
}
