/*
 * Defines the command that pages on to more favourites in auto content. It only supplies the
 * translated content name "favourites" for the base class, plus its ID, category and sort index.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    public class MoreFavouritesCommandDefinition : AutoContentPageCommandDefinition
    {
        private static MoreFavouritesCommandDefinition _instance;

        public static MoreFavouritesCommandDefinition Instance => _instance ?? (_instance = new MoreFavouritesCommandDefinition());

        public override string ID => "WebBrowser.MoreFavourites";

        /// <summary>
        /// Matches the sort index of InsertInternetFavouriteToggleCommandDefinition in the same
        /// favourites category.
        /// </summary>
        public override int SortIndex => 11;

        public override CommandCategory Category => CommandCategories.WebBrowserFavourites;

        protected override string AutoContentName => StringTranslator.T("favourites", "Auto Content");

        private MoreFavouritesCommandDefinition()
        {
        }
    }
}
