/*
 * Defines the command that moves to the next heading on the page being shown. Unlike the next-link
 * command, it is filed in the view category and has its own short description instead of reusing
 * the long one.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class NextHeadingCommandDefinition : WebBrowserCommandDefinition
    {
        private static NextHeadingCommandDefinition _instance;

        public static NextHeadingCommandDefinition Instance => _instance ?? (_instance = new NextHeadingCommandDefinition());

        public override string ID => "WebBrowser.NextHeading";

        public override CommandCategory Category => CommandCategories.WebBrowserView;

        public override string DisplayName => StringTranslator.T("Next heading", @"Web Browser Navigation Commands");

        public override string DisplayShortDescription => StringTranslator.T("Move to the next heading in the web browser.", @"Web Browser Navigation Commands");

        public override string DisplayDescription => StringTranslator.T("Move to the next heading in the web page being displayed.", @"Web Browser Navigation Commands");

        /// <summary>
        /// Allowed as an auto repeat command, the same as PreviousHeadingCommandDefinition.
        /// </summary>
        public override bool IsValidAutoRepeatCommand => true;

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // The language argument is not used; every language gets heading_next.wmf.
            yield return @"heading_next.wmf";
        }

        private NextHeadingCommandDefinition()
        {
        }
    }
}
