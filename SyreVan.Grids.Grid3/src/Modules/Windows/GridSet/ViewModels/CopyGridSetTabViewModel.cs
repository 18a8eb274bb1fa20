/*
 * Implements the "Copy grid set" tab, where the user browses grid sets belonging to other users
 * and picks some to copy. On Windows the browser starts at a per-user root and allows
 * multi-selection inside a user or folder; elsewhere it lists grid sets only and allows one pick.
 * A single pick opens a copy details page, while several picks become a collection page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.Browsing;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    public class CopyGridSetTabViewModel : SearchGridSetResourcesTabViewModelBase
    {
        /// <summary>
        /// Passed on to the collection page after a multi-selection; null when the constructor is
        /// given none.
        /// </summary>
        private readonly GridExplorerViewModelBase _explorer;

        public static string CopyGridSetTabName => StringTranslator.T("Copy grid set", "Add Grid Set Window");

        public override string Name => CopyGridSetTabName;

        public override string TabDescription => string.Format(StringTranslator.T("Copy grid sets from one of your {0} users", "Add Grid Set Window"), PlatformUtility.AppName);

        /// <summary>
        /// Multi-select is offered only on Windows, and only while browsing inside a user or a grid
        /// set folder; everywhere else, including the root, one item is picked.
        /// </summary>
        public override BrowserSelectionMode SelectionMode
        {
            get
            {
                if (PlatformUtility.PlatformType == PlatformType.Windows)
                {
                    if (CategoryNavigator?.CurrentCategory is UserCategoryResultViewModel || CategoryNavigator?.CurrentCategory is GridSetFolderCategoryResultViewModel)
                    {
                        return BrowserSelectionMode.Multiple;
                    }
                }
                return BrowserSelectionMode.Single;
            }
        }

        /// <summary>
        /// Callers may enumerate this more than once, for example GetRootCategory checks it for
        /// User, so it must keep yielding the same levels.
        /// </summary>
        protected override IEnumerable<GridSetResourceLevel> ResourceLevelsToInclude
        {
            get
            {
                if (PlatformUtility.PlatformType == PlatformType.Windows)
                {
                    yield return GridSetResourceLevel.User;
                }

                yield return GridSetResourceLevel.GridSet;
            }
        }

        /// <summary>
        /// Returning Cancel tells the base browser that the choice was handled here by opening the
        /// details page; any other kind of result falls through to the base behaviour.
        /// </summary>
        internal override Task<BrowserItemChosenResult> BrowserItemChosen(SearchResultViewModelBase result)
        {
            if (result is GridSetCategoryResultViewModel model)
            {
                var details = new CopyGridSetResultViewModel(model);
                GoToPage(AddDisposable(new GridSetDetailsTabViewModel(Window, details, true)));
                return Task.FromResult(BrowserItemChosenResult.Cancel);
            }
            return base.BrowserItemChosen(result);
        }

        internal override Task<BrowserItemChosenResult> BrowserItemsChosen(IList<SearchResultViewModelBase> results)
        {
            var gridSets = results.OfType<GridSetCategoryResultViewModel>().ToList();

            // A folder counts as fully selected when its name is not blank and every item in it
            // was chosen: with folder "Home" holding 3 items, choosing all 3 keeps it, while
            // choosing 2 of 3 leaves it out.
            var folders = gridSets
                .SelectMany(x => x.Parent.Model)
                .Distinct()
                .GroupBy(x => x.GroupName)
                .Where(f => !string.IsNullOrWhiteSpace(f.Key) && gridSets.Count(x => x.GroupName == f.Key) == f.Count());

            // Chosen grid sets outside any fully selected folder are wrapped for copying one by
            // one.
            var selectedGridSets = new List<SearchResultViewModelBase>(gridSets.Where(r => !folders.Any(f => f.Key == r.GroupName)).Select(r => new CopyGridSetResultViewModel(r)));
            // Each fully selected folder becomes a single folder entry, taken from the first of
            // its chosen grid sets whose parent is a user-grouped category.
            selectedGridSets.AddRange(folders.Select(f => gridSets.Where(x => x.GroupName == f.Key).Select(y => y.Parent).OfType<UserGroupedCategoryResultViewModel>().First().GetFolderCategoryResultViewModel(f.Key)));

            // If nothing usable remains, for example when no grid sets were among the results, the
            // base browser handles the choice.
            if (selectedGridSets.Count > 0)
            {
                GoToPage(AddDisposable(new GridSetsCollectionViewModel(Window, selectedGridSets, _explorer)));
                return Task.FromResult(BrowserItemChosenResult.Cancel);
            }
            return base.BrowserItemsChosen(results);
        }

        protected override CategoryResultViewModelBase GetRootCategory()
        {
            if (ResourceLevelsToInclude.Contains(GridSetResourceLevel.User))
            {
                return AddDisposable(new UserCollectionGroupedCategoryResultViewModel(CreateCategoryResult));
            }
            return base.GetRootCategory();
        }

        public CopyGridSetTabViewModel(BrowserWindowViewModelBase window, GridExplorerViewModelBase explorer = null) : base(window)
        {
            // Ordinal grouping by GroupName matches the exact string equality used when detecting
            // whole folders in BrowserItemsChosen.
            CreateGroupedItems().SetGroupDescription(x => x.GroupName, StringComparison.Ordinal);
            _explorer = explorer;
        }
    }

}
