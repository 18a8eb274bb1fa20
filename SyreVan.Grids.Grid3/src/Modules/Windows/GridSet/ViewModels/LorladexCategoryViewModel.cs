/*
 * Builds a tree of grid set categories for one locale and, using a shared cache, merges local
 * categories with online ones and lists the items under each. The public constructor makes a
 * parentless system root. It then recursively adds local child categories that have at least one
 * matching grid set on disk. Online subcategories are created on demand from the cache, start with
 * a loading placeholder, and have their logos fetched in background tasks that replace it. Slugs
 * separated by '_' define the nesting, and GetAllItems joins subcategories, local grid sets and
 * online grid sets, removing duplicates by version group and caption.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Storage;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.SharedGridSets.ViewModels;
using SyreVan.Grids.Storage.Synchronisation;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    public class LorladexCategoryViewModel : OnlineGridsCategoryResultViewModel
    {
        /// <summary>
        /// Each further separator in a slug marks one level deeper in the online category tree.
        /// </summary>
        private const char _onlineGridsCategorySeperator = '_';
        private ISymbol _invertedImageSymbol;

        public string VerboseCaption { get; }

        public override bool ShowCaption => IsRootCategory;

        /// <summary>
        /// True only one level below a parentless node, so only top-level categories show their
        /// caption.
        /// </summary>
        public bool IsRootCategory => Parent is { Parent: null };

        /// <summary>
        /// Follows Parent links while they are of this type, ending at the topmost category.
        /// </summary>
        private LorladexCategoryViewModel Root => Parent is LorladexCategoryViewModel p ? p.Root : this;

        /// <summary>
        /// The root wraps an empty system category with no new user grid sets. The locale's
        /// category list is passed both as the roots to search and as the first level to build.
        /// </summary>
        public LorladexCategoryViewModel(Locale locale) : this(new OnlineGridsGridBundleCategory() { IsSystemCategory = true, NewUserGridSets = Array.Empty<LocalGridSet>() }, null)
        {
            var gridSetCategories = GridSetCategories.GetGridSetCategories(locale.Name);
            CreateCategoryViewModels(gridSetCategories, gridSetCategories, locale, _cancellationTokenSource.Token);
        }

        /// <summary>
        /// Online categories pass true here, so any symbol still missing shows the placeholder
        /// until the logo tasks fill it in.
        /// </summary>
        private LorladexCategoryViewModel(OnlineGridsGridBundleCategory category, LorladexCategoryViewModel parent, bool usePlaceholderSymbols = false) : base(category, parent: parent)
        {
            Background = category.Color;
            // With no normal image, the inverted image tinted with the category colour is used
            // instead.
            ImageSymbol = category.Image ?? (category.InvertedImage != null ? new CategorySymbol(category.InvertedImage, category.Color) : null);
            InvertedImageSymbol = category.InvertedImage;
            VerboseCaption = string.Format(StringTranslator.T("{0} grid sets", "Add Grid Set Window"), category.Name);
            if (usePlaceholderSymbols)
            {
                if (ImageSymbol == null) ImageSymbol = LoadingPlaceholderSymbol;
                if (InvertedImageSymbol == null) InvertedImageSymbol = LoadingPlaceholderSymbol;
            }
        }

        public IEnumerable<LorladexCategoryViewModel> GetLocalCategories() => Model.OfType<LorladexCategoryViewModel>();

        /// <summary>
        /// Local categories are left out when types are given and OnlineGrids is not among them.
        /// Online categories are filtered by the same types.
        /// </summary>
        public IEnumerable<LorladexCategoryViewModel> GetAllCategories(LorladexCategoriesCache cache, bool includeEmptyCategories, params CategoryType[] categoryTypes) =>
            (categoryTypes.Any() && !categoryTypes.Contains(CategoryType.OnlineGrids) ? Enumerable.Empty<LorladexCategoryViewModel>() : GetLocalCategories())
                .Concat(GetOnlineCategories(cache, includeEmptyCategories, categoryTypes));

        /// <summary>
        /// Walks depth-first and includes empty categories. Each level builds new view models for
        /// its online categories, so every call returns new objects.
        /// </summary>
        public IEnumerable<LorladexCategoryViewModel> GetAllCategoriesRecursive(LorladexCategoriesCache cache, params CategoryType[] categoryTypes)
        {
            var categories = GetAllCategories(cache, true, categoryTypes);
            return categories.Concat(categories.SelectMany(c => c.GetAllCategoriesRecursive(cache, categoryTypes)));
        }

        /// <summary>
        /// Results come in a fixed order: subcategories first, then local grid sets, then online
        /// grid sets.
        /// </summary>
        public IEnumerable<SearchResultViewModelBase> GetAllItems(LorladexCategoriesCache cache, params CategoryType[] categoryTypes)
        {
            var lorladexCategories = GetAllCategories(cache, false, categoryTypes);
            var allSubCategoriesSlugs = GetAllCategoriesRecursive(cache, categoryTypes).Select(c => c.Category.Slug).ToList();

            // Keeps online grid sets filed directly under this category but not also under a
            // descendant, since those appear deeper in the tree.
            var sharedGridSets = cache.OnlineGridSets.Where(r => ContainedByThisCategory(r.GridBundle, allSubCategoriesSlugs));

            var allLocalGridSets = cache.GetLocalGridSetsWithCategories(Root, Category.Slug).ToList();
            // Matches this category's new user grid sets to cached local ones by name. The
            // category's order is kept, and names with no match are dropped.
            var localGridSets = Category.NewUserGridSets.Select(
                g => allLocalGridSets.FirstOrDefault(l => l.GridSetItemViewModel.Model.Name == g.Name)).Where(g => g != null).ToArray();
            var localVersionGroups = new HashSet<string>(localGridSets.Select(g => g.AlternativeVersionGroup));
            // An online grid set is hidden when a local one shares its non-empty alternative
            // version group. For example, local group "A" hides online group "A", but an online
            // set with an empty group stays.
            var filteredOnlineGridSets = sharedGridSets
                .Where(
                    g =>
                        string.IsNullOrEmpty(g.AlternativeVersionGroup) ||
                        !localVersionGroups.Contains(g.AlternativeVersionGroup))
                .OrderBy(g => g.GetSortOrder(Category.Slug));

            // A local grid set is dropped when a remaining online grid set has the same caption,
            // ignoring case.
            var filteredLocalGridSets = localGridSets
                .Where(g => !filteredOnlineGridSets.Any(og => string.Compare(g.Caption, og.Caption, StringComparison.OrdinalIgnoreCase) == 0));
            return lorladexCategories.AsEnumerable<SearchResultViewModelBase>().Concat(filteredLocalGridSets).Concat(filteredOnlineGridSets);
        }

        private bool ContainedByThisCategory(
            OnlineGridsGridBundle gridBundle,
            IEnumerable<string> subCategorySlugs)
        {
            // The category section already contains this bundle. So we want to exclude it from the bundles, but may want other bundles from the child categories. So first lets look for the category allowing the bundle to be shown
            var bundleCategorySlugs = gridBundle.Categories.Select(c => c.Slug);
            // The bundle must list this category and none of its descendants.
            return bundleCategorySlugs.Contains(Category.Slug) &&
                   !bundleCategorySlugs.Any(slug => subCategorySlugs.Contains(slug));
        }

        private IEnumerable<OnlineGridsGridBundleCategory> GetOnlineSubCategories(LorladexCategoriesCache cache, params CategoryType[] categoryTypes)
        {
            // Keeps only slugs exactly one level below this category. For the root, whose slug is
            // empty, these are the slugs without a separator.
            var categories = cache.FilteredOnlineGridsCategories.Where(cat => IsSubCategory(Category.Slug, cat.Slug)).ToList();
            // An empty type list means no type filter is applied.
            if (categoryTypes.Any())
            {
                categories = categories.Where(cat => categoryTypes.Contains(cat.CategoryType)).ToList();
            }
            return categories;
        }

        public IEnumerable<LorladexCategoryViewModel> GetSearchableOnlineCategories(LorladexCategoriesCache cache, params CategoryType[] categoryTypes)
        {
            var filteredSubCategories = GetOnlineSubCategories(cache, categoryTypes).Where(c => c.ShowInSearch);
            return CreateLorladexCategoryViewModels(cache, filteredSubCategories.ToList());
        }

        public IEnumerable<LorladexCategoryViewModel> GetOnlineCategories(LorladexCategoriesCache cache, bool includeEmptyCategories, params CategoryType[] categoryTypes)
        {
            var filteredSubCategories = GetOnlineSubCategories(cache, categoryTypes);
            // Slugs already present as local categories are skipped, so a category is not listed
            // twice.
            filteredSubCategories = filteredSubCategories.Where(cat => !GetLocalCategories().Select(c => c.Category.Slug).Contains(cat.Slug));
            if (!includeEmptyCategories)
            {
                // A category counts as non-empty when any online grid set has a category whose
                // full name contains the slug as a substring.
                filteredSubCategories = filteredSubCategories.Where(c => cache.OnlineGridSets.Any(gs => gs.Categories.Any(cat => cat.FullName.Contains(c.Slug))));
            }

            return CreateLorladexCategoryViewModels(cache, filteredSubCategories.ToList());
        }

        private IEnumerable<LorladexCategoryViewModel> CreateLorladexCategoryViewModels(LorladexCategoriesCache cache, IEnumerable<OnlineGridsGridBundleCategory> onlineCategoriesToAdd)
        {
            // Each entry pairs a new child view model, created with placeholder symbols, with the
            // online category it came from.
            var subCategories = onlineCategoriesToAdd.ToDictionary(c => new LorladexCategoryViewModel(c, this, true), c => c);
            foreach (var pair in subCategories)
            {
                if (pair.Value.WhiteLogo != null)
                {
                    // The logo is loaded off the calling thread and assigned when it arrives. A
                    // null download sets the symbol to null, which also ends the placeholder
                    // state.
                    _ = Task.Run(async () => pair.Key.InvertedImageSymbol = ToDataSymbol(await OnlineGridsImageCache.GetWhiteCategoryLogo(cache.OnlineGridsClient, pair.Value)));
                }

                if (pair.Value.Logo != null)
                {
                    _ = Task.Run(async () => pair.Key.ImageSymbol = ToDataSymbol(await OnlineGridsImageCache.GetCategoryLogo(cache.OnlineGridsClient, pair.Value)));
                }
            }

            foreach (var viewModel in subCategories.Keys)
            {
                // Sort order comes from the cache and decides the order of the returned sequence.
                viewModel.SortOrder = cache.GetSortOrder(viewModel);
            }

            return subCategories.Keys.OrderBy(o => o.SortOrder);
        }

        private void CreateCategoryViewModels(IEnumerable<OnlineGridsGridBundleCategory> rootLocalGridSetCategories, IEnumerable<OnlineGridsGridBundleCategory> childLocalGridSetCategories, Locale locale, CancellationToken token)
        {
            foreach (var gridSetCategory in childLocalGridSetCategories)
            {
                // A child is kept only if some root category has a new user grid set that lists
                // the child's slug and has an entry of the same name in that root's
                // locale-redirected gridsets folder. A null folder counts as no entry.
                if (!rootLocalGridSetCategories.Any(category =>
                {
                    var folder = locale.GetRedirectedFolder(Path.Combine("gridsets", category.FolderName));
                    return category.GetAllNewUserGridSets().Any(g => g.Categories.Contains(gridSetCategory.Slug) && folder?.GetEntry(g.Name) != null);
                }))
                {
                    continue;
                }
                var model = new LorladexCategoryViewModel(gridSetCategory, this, false);
                // Recurses with the same root list, so descendants at any depth are checked
                // against all root categories.
                model.CreateCategoryViewModels(rootLocalGridSetCategories, gridSetCategory.Children, locale, token);
                // Adding to Model is what makes the child appear in GetLocalCategories.
                Model.Add(AddDisposable(model));
            }
        }

        public ISymbol InvertedImageSymbol
        {
            get => _invertedImageSymbol;
            set
            {
                _invertedImageSymbol = value;
                NotifyOfPropertyChange();
            }
        }

        [DependsOn(nameof(UsePlaceholderSymbols))]
        public double SymbolOpacity => UsePlaceholderSymbols ? 0.2 : 1.0;

        /// <summary>
        /// Also drives SymbolOpacity: it is 0.2 while either symbol is still the shared
        /// placeholder, and 1.0 once both have been replaced.
        /// </summary>
        [DependsOn(nameof(ImageSymbol), nameof(InvertedImageSymbol))]
        public bool UsePlaceholderSymbols => ImageSymbol == LoadingPlaceholderSymbol || InvertedImageSymbol == LoadingPlaceholderSymbol;

        /// <summary>
        /// Example: for slug "a", "a_b" leaves "_b" with one separator and matches, while "a_b_c"
        /// leaves two and does not. For an empty slug, only slugs with no separator match.
        /// </summary>
        internal static bool IsSubCategory(string slug, string subCategorySlug) =>
            subCategorySlug.Contains(_onlineGridsCategorySeperator) ?
                !string.IsNullOrEmpty(slug) && subCategorySlug.StartsWith(slug, StringComparison.Ordinal) && subCategorySlug.Substring(slug.Length).Cast<char>().Count(f => f == _onlineGridsCategorySeperator) == 1 :
            string.IsNullOrEmpty(slug);

        /// <summary>
        /// Wraps downloaded logo bytes as a .bmp data symbol, and keeps null as null.
        /// </summary>
        private static DataSymbol ToDataSymbol(byte[] data) => data == null ? null : new DataSymbol(data, ".bmp");

        /// <summary>
        /// A single shared instance, so the placeholder check can compare symbols by reference.
        /// </summary>
        public static ISymbol LoadingPlaceholderSymbol = new LibrarySymbol("[GRID3X]loading_dots.wmf");
    }
}
