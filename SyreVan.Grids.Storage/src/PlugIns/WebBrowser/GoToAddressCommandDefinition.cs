/*
 * Defines the "Go or search" command, whose description says that the text of the address bar cell
 * is opened as a location or, if it is not a web address, used for a web search.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class GoToAddressCommandDefinition : WebBrowserCommandDefinition
    {
        private static GoToAddressCommandDefinition _instance;

        /// <summary>
        /// Created on first read and reused after that; the private constructor leaves this
        /// property as the only way to get an instance from outside the class.
        /// </summary>
        public static GoToAddressCommandDefinition Instance => _instance ?? (_instance = new GoToAddressCommandDefinition());

        public override string ID => "WebAddress.Go";

        public override CommandCategory Category => CommandCategories.WebBrowserAddress;

        public override string DisplayName => StringTranslator.T("Go or search", @"Web Browser Navigation Commands");

        /// <summary>
        /// The translated template's {0} is filled with the address bar cell's DisplayName, so the
        /// cell name shown in the description follows that cell's own text.
        /// </summary>
        public override string DisplayDescription => string.Format(StringTranslator.T("Go to the location in the {0} cell.  If this is not a web address, the text will be used for a web search.", @"Web Browser Navigation Commands"), WorkspaceCells.AddressBarWorkspaceInfo.Instance.DisplayName);

        public override string DisplayShortDescription => DisplayDescription;

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return @"chevron_next.wmf";
        }

        private GoToAddressCommandDefinition()
        {
        }
    }
}
