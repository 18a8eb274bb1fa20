/*
 * Defines the toggle that requests the mobile version of a website instead of the desktop one. Its
 * On and Off texts name those two states, and its indicator text describes the colour change while
 * the mobile site is in use. It adds no parameters and is filed in the view category.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class MobileVersionToggleCommandDefinition : ToggleCommandDefinition
    {
        private static MobileVersionToggleCommandDefinition _instance;

        /// <summary>
        /// Created on first read and reused; the private constructor makes this the only way to get
        /// one from outside.
        /// </summary>
        public static MobileVersionToggleCommandDefinition Instance => _instance ?? (_instance = new MobileVersionToggleCommandDefinition());

        public override string ID => "WebBrowser.InsertMobileSite";

        public override CommandCategory Category => CommandCategories.WebBrowserView;

        public override string DisplayName => StringTranslator.T("Mobile site", "Web Browser");

        public override string DisplayShortDescription => StringTranslator.T("Web browser mobile site.", "Web Browser");

        public override string DisplayDescription => StringTranslator.T("Request mobile version of website.", "Web Browser");

        public override string DisplayIndicatorDescription => StringTranslator.T("Change colour when in mobile site.", "Web Browser");

        public override string OnOptionText => StringTranslator.T("Mobile site", "Web Browser");

        public override string OffOptionText => StringTranslator.T("Desktop site", "Web Browser");

        /// <summary>
        /// The language argument is not used, so every language gets the same symbol.
        /// </summary>
        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return @"sms-message.wmf";
        }

        private MobileVersionToggleCommandDefinition()
        {
        }
    }
}
