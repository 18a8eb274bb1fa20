/*
 * Lets the user choose the categories of a shared grid set, or its access methods when the type is
 * Platform. The constructor loads the category tree on a background task. A computer-control
 * category is pre-selected when a local grid set of the same caption has a computer-control grid,
 * and categories already on the shared grid set are pre-selected by slug. The tree's roots are
 * then handed to Categories on the UI thread. On OK, BrowserItemChosen compares the selection with
 * the shared grid set's categories, adds and removes the differences, and then calls the
 * completion callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Collections.Generic;
using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Framework.Translation;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;
using SyreVan.Services;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Threading;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.SharedGridSets.ViewModels
{
    public class EditSharedGridSetCategoriesTabViewModel : BrowserTabViewModelBase
    {
        private readonly LorladexCategoriesCache _cache;
        private readonly LorladexCategoryViewModel _root;
        private readonly SharedGridSetResultViewModel _sharedGridSet;
        /// <summary>
        /// Passed to the category view models built during loading. SelectedCategories reads the
        /// current selection from it.
        /// </summary>
        private readonly BulkChangeObservableCollection<SelectableTreeCategoryViewModel<LorladexCategoryViewModel>> _selectedCategories;
        private readonly Action _onCompletion;
        private readonly CategoryType _categoryType;
        private bool _isLoading;
        /// <summary>
        /// Holds only the root nodes. Descendants are reached through GetChildrenRecursive. It is
        /// filled once loading ends and stays empty if loading fails before that point.
        /// </summary>
        public BulkChangeObservableCollection<CategorySelectionViewModel> Categories { get; }

        public IEnumerable<CategorySelectionViewModel> SelectedCategories => _selectedCategories.OfType<CategorySelectionViewModel>();

        /// <summary>
        /// Decides both the OK caption ("Next") and whether OK submits the window.
        /// </summary>
        public bool ContinuesToDetailsPage { get; }

        public override bool CanScroll => false;
        /// <summary>
        /// OK stays enabled with nothing selected. In that case OK removes every visible category
        /// from the shared grid set.
        /// </summary>
        public override bool IsOKEnabled => true;

        public override string Name => _sharedGridSet.Caption;

        public override string OkText => ContinuesToDetailsPage ? StringTranslator.T("Next", "Shared Grid Sets Window") : base.OkText;

        /// <summary>
        /// CategoryType.Platform gets the access-method prompt, and every other type gets the
        /// general category prompt.
        /// </summary>
        public override string TabDescription => _categoryType == CategoryType.Platform ? StringTranslator.T("Select the access methods that this grid set is designed for.", "Shared Grid Sets Window") : StringTranslator.T("Select the categories that apply to this grid set.", "Shared Grid Sets Window");

        public EditSharedGridSetCategoriesTabViewModel(SharedGridSetResultViewModel sharedGridSet, BrowserWindowViewModelBase window, CategoryType categoryType, bool continuesToDetailsPage, Action onCompletion) : base(window)
        {
            _categoryType = categoryType;
            _sharedGridSet = sharedGridSet;
            ContinuesToDetailsPage = continuesToDetailsPage;
            _onCompletion = onCompletion;
            _selectedCategories = new BulkChangeObservableCollection<SelectableTreeCategoryViewModel<LorladexCategoryViewModel>>();
            Categories = new BulkChangeObservableCollection<CategorySelectionViewModel>();

            var uiLocale = ServiceContainer.GlobalInstance.GetService<ITranslationService>().GetUiLocale(false);
            _cache = AddDisposable(new LorladexCategoriesCache(uiLocale));
            _root = AddDisposable(new LorladexCategoryViewModel(uiLocale));
            // Cleared at the end of the task, or by the fault continuation if the task throws.
            IsLoading = true;
            Task.Run(() =>
            {
                var rootCategories = CategorySelectionViewModel.CreateRootCategorySelectionViewModels(_root, _cache, _selectedCategories, categoryType).ToList();
                // Flattens the roots and all their descendants. For example, two roots with three
                // children each give eight entries.
                var allVisible = rootCategories.Concat(rootCategories.SelectMany(c => c.GetChildrenRecursive())).ToList();

                // Only a category whose KnownCategory is ComputerControl gets this extra check.
                var computerControl = allVisible.FirstOrDefault(c => c.Model.Category.KnownCategory == OnlineGridsKnownCategory.ComputerControl);
                if (computerControl != null)
                {
                    // Finds the user's local grid set by the shared grid set's caption and opens
                    // it read-only. The using block disposes it after the check. An exception here
                    // faults the task, and the continuation logs it.
                    using (var gridSet = GridApp.UserGridSets.OpenGridSet(GridApp.UserGridSets.GetGridSet(_sharedGridSet.Caption), SyreVan.IO.ArchiveMode.Read, false))
                    {
                        if (gridSet.Grids.Any(x => x.Grid.ComputerControl))
                        {
                            // Done before the slug matching, so the category is selected even when
                            // the shared grid set does not list it.
                            computerControl.IsSelected = true;
                        }
                    }
                }

                // The shared grid set's FullName values are compared with the tree's Slug values,
                // so the two must hold the same form of name.
                var currentCategorySlugs = _sharedGridSet.Categories.Select(c => c.FullName).ToList();
                _selectedCategories.AddRange(allVisible.Where(c => currentCategorySlugs.Contains(c.Model.Category.Slug)), false);

                ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
                {
                    Categories.AddRange(rootCategories, false);
                });
                // Set from the background thread, so the property-changed notification is raised
                // there too.
                IsLoading = false;
            }).ContinueWith(t => { Logger.Instance.Error("Failed to load the grid set's categories - " + t.Exception); IsLoading = false; }, TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged.
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                NotifyOfPropertyChange(() => IsLoading);
            }
        }

        /// <summary>
        /// The chosen result is not used. For example, a grid set with categories [a, b], a tree
        /// holding a, b and c, and a selection of b and c gives: c added, a removed, result [b, c].
        /// Categories that are not in the tree are never removed.
        /// </summary>
        internal override Task<BrowserItemChosenResult> BrowserItemChosen(SearchResultViewModelBase result)
        {
            var selectedCategorySlugs = _sharedGridSet.Categories.Select(cat => cat.FullName).ToList();
            // Keeps the selected categories whose slug is not yet on the shared grid set.
            var newlySelectedCategories = SelectedCategories.Where(c => !selectedCategorySlugs.Contains(c.Model.Category.Slug)).ToList();
            if (newlySelectedCategories.Any())
            {
                _sharedGridSet.Categories.AddRange(newlySelectedCategories.Select(c => c.Model), false);
            }

            // Rebuilt from Categories at the moment OK is pressed, not taken from the list built
            // during loading.
            var allVisible = Categories.Concat(Categories.SelectMany(c => c.GetChildrenRecursive())).ToList();

            // Except compares the view model objects themselves; only the slugs of the rest are
            // then taken.
            var unselectedCategorySlugs = allVisible.Except(SelectedCategories).Select(c => c.Model.Category.Slug).ToList();
            var newlyUnselectedCategories = _sharedGridSet.Categories.Where(c => unselectedCategorySlugs.Contains(c.FullName)).ToList();
            if (newlyUnselectedCategories.Any())
            {
                _sharedGridSet.Categories.RemoveRange(newlyUnselectedCategories);
            }

            // The callback runs whether or not anything changed.
            _onCompletion?.Invoke();
            // Submit only when this page leads on to the details page; otherwise None.
            return Task.FromResult(ContinuesToDetailsPage ? BrowserItemChosenResult.Submit : BrowserItemChosenResult.None);
        }
    }
}
