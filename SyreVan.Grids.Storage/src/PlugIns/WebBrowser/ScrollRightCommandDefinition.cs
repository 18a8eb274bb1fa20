/*
 * Defines the scroll-right command. The movement size parameter and the view category come from
 * ScrollCommandDefinitionBase, so this class adds only its texts, its auto repeat setting and its
 * arrow symbol.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class ScrollRightCommandDefinition : ScrollCommandDefinitionBase
    {
        private static ScrollRightCommandDefinition _instance;

        public static ScrollRightCommandDefinition Instance => _instance ?? (_instance = new ScrollRightCommandDefinition());

        public override string ID => "WebBrowser.ScrollRight";

        public override string DisplayName => StringTranslator.T("Scroll right", @"Web Browser Navigation Commands");

        public override string DisplayShortDescription => StringTranslator.T("Scroll web page right.", @"Web Browser Navigation Commands");

        public override string DisplayDescription => StringTranslator.T("Scroll right to see more of the current web page.", @"Web Browser Navigation Commands");

        /// <summary>
        /// Allowed as an auto repeat command, like the other three scroll directions.
        /// </summary>
        public override bool IsValidAutoRepeatCommand => true;

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // The same symbol for every language, since the language argument is not used.
            yield return @"arrow_right.wmf";
        }

        private ScrollRightCommandDefinition()
        {
        }
    }
}
