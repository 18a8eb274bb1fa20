/*
 * Defines the command that moves to the next link to the right on the page. It is filed with the
 * link commands, is allowed to auto repeat, and uses its long description as its short one, like
 * its down and left counterparts.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class SpatialNavigateRightCommandDefinition : WebBrowserCommandDefinition
    {
        private static SpatialNavigateRightCommandDefinition _instance;

        /// <summary>
        /// Created on first read and reused; the private constructor makes this the only way to get
        /// one from outside.
        /// </summary>
        public static SpatialNavigateRightCommandDefinition Instance => _instance ?? (_instance = new SpatialNavigateRightCommandDefinition());

        public override string ID => "WebBrowser.SpatialNavigateRight";

        public override CommandCategory Category => CommandCategories.WebBrowserLinks;

        public override string DisplayName => StringTranslator.T("Link right", @"Web Browser Navigation Commands");

        public override string DisplayShortDescription => DisplayDescription;

        public override string DisplayDescription => StringTranslator.T("Move to the next link to the right.", @"Web Browser Navigation Commands");

        /// <summary>
        /// Allowed as an auto repeat command, like the other spatial link moves.
        /// </summary>
        public override bool IsValidAutoRepeatCommand => true;

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return @"link_right.wmf";
        }

        private SpatialNavigateRightCommandDefinition()
        {
        }
    }
}
