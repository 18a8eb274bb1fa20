/*
 * Defines the command that moves to the previous heading on the page being shown. Like
 * NextHeadingCommandDefinition, it is in the view category rather than the links category, and it
 * keeps a separate short description.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class PreviousHeadingCommandDefinition : WebBrowserCommandDefinition
    {
        private static PreviousHeadingCommandDefinition _instance;

        public static PreviousHeadingCommandDefinition Instance => _instance ?? (_instance = new PreviousHeadingCommandDefinition());

        public override string ID => "WebBrowser.PreviousHeading";

        public override CommandCategory Category => CommandCategories.WebBrowserView;

        public override string DisplayName => StringTranslator.T("Previous heading", @"Web Browser Navigation Commands");

        public override string DisplayShortDescription => StringTranslator.T("Move to the previous heading in the web browser.", @"Web Browser Navigation Commands");

        public override string DisplayDescription => StringTranslator.T("Move to the previous heading in the web page being displayed.", @"Web Browser Navigation Commands");

        /// <summary>
        /// Allowed as an auto repeat command, matching NextHeadingCommandDefinition.
        /// </summary>
        public override bool IsValidAutoRepeatCommand => true;

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            // The language argument is not used, so the symbol is the same in every language.
            yield return @"heading_previous.wmf";
        }

        private PreviousHeadingCommandDefinition()
        {
        }
    }
}
