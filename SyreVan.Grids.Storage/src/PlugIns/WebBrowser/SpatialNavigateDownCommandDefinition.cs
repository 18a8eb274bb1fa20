/*
 * Defines the command that moves to the next link down on the page. It is filed with the link
 * commands, is allowed to auto repeat, and uses its long description as its short one, like its
 * left and right counterparts.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class SpatialNavigateDownCommandDefinition : WebBrowserCommandDefinition
    {
        private static SpatialNavigateDownCommandDefinition _instance;

        /// <summary>
        /// Created on first read and reused; the private constructor makes this the only way to get
        /// one from outside.
        /// </summary>
        public static SpatialNavigateDownCommandDefinition Instance => _instance ?? (_instance = new SpatialNavigateDownCommandDefinition());

        public override string ID => "WebBrowser.SpatialNavigateDown";

        public override CommandCategory Category => CommandCategories.WebBrowserLinks;

        public override string DisplayName => StringTranslator.T("Link down", @"Web Browser Navigation Commands");

        public override string DisplayShortDescription => DisplayDescription;

        public override string DisplayDescription => StringTranslator.T("Move to the next link down.", @"Web Browser Navigation Commands");

        /// <summary>
        /// Allowed as an auto repeat command, like the other spatial link moves.
        /// </summary>
        public override bool IsValidAutoRepeatCommand => true;

        protected sealed override IEnumerable<string> GetSymbolReferences(string language)
        {
            yield return @"link_down.wmf";
        }

        private SpatialNavigateDownCommandDefinition()
        {
        }
    }
}
