/*
 * Defines the command that highlights the next link on the page being shown. It is filed with the
 * link commands, is allowed to auto repeat, and uses its long description as its short one.
 * PreviousElementCommandDefinition is the same in the opposite direction.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class NextElementCommandDefinition : WebBrowserCommandDefinition
    {
        private static NextElementCommandDefinition _instance;

        public static NextElementCommandDefinition Instance => _instance ?? (_instance = new NextElementCommandDefinition());

        public override string ID => "WebBrowser.NextElement";

        public override CommandCategory Category => CommandCategories.WebBrowserLinks;

        public override string DisplayName => StringTranslator.T("Next link", @"Web Browser Navigation Commands");

        public override string DisplayShortDescription => DisplayDescription;

        public override string DisplayDescription => StringTranslator.T("Highlight the next link on the web page being displayed.", @"Web Browser Navigation Commands");

        /// <summary>
        /// Allowed as an auto repeat command, like the other step-by-step movement commands in this
        /// folder.
        /// </summary>
        public override bool IsValidAutoRepeatCommand => true;

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // The same symbol is returned whatever the language.
            yield return @"link_next.wmf";
        }

        private NextElementCommandDefinition()
        {
        }
    }
}
