/*
 * Works out which online-grid categories apply to a grid set and adds them to a target collection,
 * taking each one from a supplied list of all categories. ExtractCategories first adds categories
 * matched through symbol library ids found in the grid set's images, then the Mac category and
 * either the licensed or unlicensed category. Every addition goes through AddCategory, which skips
 * duplicates.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Symbols.SymbolLibraryService;

namespace SyreVan.Grids.Grid3.Modules.Windows.SharedGridSets.ViewModels
{
    /// <summary>
    /// A utility class for working with categories on 'shared' grid sets.
    /// </summary>
    public class SharedGridSetCategoryUtility
    {
        public static void ExtractCategories(SyreVan.Grids.Storage.Grid3.GridSet gridSet, List<OnlineGridsCategoryResultViewModel> allCategories, ICollection<GridSetCategoryResultViewModelBase> categories)
        {
            // Add symbol library categories.
            AddSymbolLibraryCategories(gridSet, allCategories, categories);

            // Explicitly add certain categories.
            AddCategory(allCategories, categories, OnlineGridsKnownCategory.Mac);
            // A null or empty licence key selects UnlicencedGrids; any other value selects
            // LicensedGrids.
            AddCategory(allCategories, categories, string.IsNullOrEmpty(gridSet.Settings.LicenceKey) ? OnlineGridsKnownCategory.UnlicencedGrids : OnlineGridsKnownCategory.LicensedGrids);
        }

        private static void AddSymbolLibraryCategories(SyreVan.Grids.Storage.Grid3.GridSet gridSet, List<OnlineGridsCategoryResultViewModel> allCategories, ICollection<GridSetCategoryResultViewModelBase> categories)
        {
            // Only images whose symbol reference parses as a library reference contribute, and
            // each non-empty library id is visited once (Distinct is case-sensitive).
            foreach (var symbolSet in gridSet.GetAllImages().Where(x => !string.IsNullOrEmpty(x.SymbolReference)).Select(x => new SymbolReference(x.SymbolReference)).Where(x => x.IsLibraryReference).Select(x => x.LibraryId).Where(x => !string.IsNullOrEmpty(x)).Distinct())
            {
                // SingleOrDefault throws if more than one category lists this library id.
                var category = allCategories.SingleOrDefault(x => x.Category.SymbolLibraries.Contains(symbolSet.ToLowerInvariant()));
                // Categories marked Unknown are never added.
                if (category != null && category.Category.KnownCategory != OnlineGridsKnownCategory.Unknown)
                {
                    AddCategory(allCategories, categories, category.Category.KnownCategory);
                }
            }
        }

        private static void AddCategory(List<OnlineGridsCategoryResultViewModel> allCategories, ICollection<GridSetCategoryResultViewModelBase> categories, OnlineGridsKnownCategory knownCategory)
        {
            var cat = allCategories.SingleOrDefault(x => x.Category.KnownCategory == knownCategory);
            // A missing category (null) is skipped, and Contains keeps a category from being added
            // twice.
            if (cat != null && !categories.Contains(cat))
            {
                categories.Add(cat);
            }
        }
    }
}
