/*
 * Defines the command that highlights the previous link on the page being shown. It mirrors
 * NextElementCommandDefinition: the same links category, the same auto repeat setting, and a long
 * description reused as the short one.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class PreviousElementCommandDefinition : WebBrowserCommandDefinition
    {
        private static PreviousElementCommandDefinition _instance;

        public static PreviousElementCommandDefinition Instance => _instance ?? (_instance = new PreviousElementCommandDefinition());

        public override string ID => "WebBrowser.PreviousElement";

        public override CommandCategory Category => CommandCategories.WebBrowserLinks;

        public override string DisplayName => StringTranslator.T("Previous link", @"Web Browser Navigation Commands");

        public override string DisplayShortDescription => DisplayDescription;

        public override string DisplayDescription => StringTranslator.T("Highlight the previous link on the web page being displayed.", @"Web Browser Navigation Commands");

        /// <summary>
        /// Allowed as an auto repeat command, like its next-link counterpart.
        /// </summary>
        public override bool IsValidAutoRepeatCommand => true;

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // The same symbol for every language, since the language argument is ignored.
            yield return @"link_previous.wmf";
        }

        private PreviousElementCommandDefinition()
        {
        }
    }
}
