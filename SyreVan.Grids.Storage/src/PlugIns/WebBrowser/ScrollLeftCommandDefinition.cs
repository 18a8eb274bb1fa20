/*
 * Defines the scroll-left command. The movement size parameter and the view category come from
 * ScrollCommandDefinitionBase, so this class adds only its texts, its auto repeat setting and its
 * arrow symbol.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class ScrollLeftCommandDefinition : ScrollCommandDefinitionBase
    {
        private static ScrollLeftCommandDefinition _instance;

        public static ScrollLeftCommandDefinition Instance => _instance ?? (_instance = new ScrollLeftCommandDefinition());

        public override string ID => "WebBrowser.ScrollLeft";

        public override string DisplayName => StringTranslator.T("Scroll left", @"Web Browser Navigation Commands");

        public override string DisplayShortDescription => StringTranslator.T("Scroll web page left.", @"Web Browser Navigation Commands");

        public override string DisplayDescription => StringTranslator.T("Scroll left to see more of the current web page.", @"Web Browser Navigation Commands");

        /// <summary>
        /// Allowed as an auto repeat command, like the other three scroll directions.
        /// </summary>
        public override bool IsValidAutoRepeatCommand => true;

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // The same symbol for every language, since the language argument is not used.
            yield return @"arrow_left.wmf";
        }

        private ScrollLeftCommandDefinition()
        {
        }
    }
}
