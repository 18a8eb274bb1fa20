/*
 * Defines the scroll-down command. The movement size parameter and the view category come from
 * ScrollCommandDefinitionBase, so this class adds only its texts, its auto repeat setting and its
 * arrow symbol.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class ScrollDownCommandDefinition : ScrollCommandDefinitionBase
    {
        private static ScrollDownCommandDefinition _instance;

        public static ScrollDownCommandDefinition Instance => _instance ?? (_instance = new ScrollDownCommandDefinition());

        public override string ID => "WebBrowser.ScrollDown";

        public override string DisplayName => StringTranslator.T("Scroll down", @"Web Browser Navigation Commands");

        public override string DisplayShortDescription => StringTranslator.T("Scroll web page down.", @"Web Browser Navigation Commands");

        public override string DisplayDescription => StringTranslator.T("Scroll down to see more of the current web page.", @"Web Browser Navigation Commands");

        /// <summary>
        /// Allowed as an auto repeat command, like the other three scroll directions.
        /// </summary>
        public override bool IsValidAutoRepeatCommand => true;

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // The same symbol for every language, since the language argument is not used.
            yield return @"arrow_down.wmf";
        }

        private ScrollDownCommandDefinition()
        {
        }
    }
}
