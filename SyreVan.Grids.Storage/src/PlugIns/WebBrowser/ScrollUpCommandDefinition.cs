/*
 * Defines the scroll-up command. The movement size parameter and the view category come from
 * ScrollCommandDefinitionBase, so this class adds only its texts, its auto repeat setting and its
 * arrow symbol.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class ScrollUpCommandDefinition : ScrollCommandDefinitionBase
    {
        private static ScrollUpCommandDefinition _instance;

        public static ScrollUpCommandDefinition Instance => _instance ?? (_instance = new ScrollUpCommandDefinition());

        public override string ID => "WebBrowser.ScrollUp";

        public override string DisplayName => StringTranslator.T("Scroll up", @"Web Browser Navigation Commands");

        public override string DisplayShortDescription => StringTranslator.T("Scroll web page up.", @"Web Browser Navigation Commands");

        public override string DisplayDescription => StringTranslator.T("Scroll up to see more of the current web page.", @"Web Browser Navigation Commands");

        /// <summary>
        /// Allowed as an auto repeat command, like the other three scroll directions.
        /// </summary>
        public override bool IsValidAutoRepeatCommand => true;

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // The same symbol for every language, since the language argument is not used.
            yield return @"arrow_up.wmf";
        }

        private ScrollUpCommandDefinition()
        {
        }
    }
}
