/*
 * Root tab of the add-grid-set browser. It lists local and online categories and opens further
 * pages: a blank grid set, community content, category or author listings, and grid set details.
 * The category cache, root category and navigator are rebuilt whenever the selected language
 * changes, and once in the constructor. Each rebuild or category change starts a new search.
 * Search runs on a background task and fills ResultPanel with either the root categories or the
 * current category's grid sets. Every page opened from here is registered with AddDisposable.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Synchronisation;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    public class AddGridSetTabViewModel : BrowserTabViewModelBase
    {
        /// <summary>
        /// Supplies the locale for category loading and is also shown as the tab's additional
        /// buttons.
        /// </summary>
        protected readonly LanguageViewModel _languageViewModel;
        private ICommand _blankGridSetCommand;
        private ICommand _communityContentCommand;

        public override string Name
        {
            get
            {
                // Parent?.Parent is null both at the root and one level below it, so both levels
                // show the generic title. Deeper categories show their own description.
                if (CategoryNavigator.CurrentCategory.Parent?.Parent == null)
                    return StringTranslator.T("Add grid set", "Add Grid Set Window");
                return CurrentCategory.Category.Description;
            }
        }

        public override string TabDescription => !CategoryNavigator.IsRoot ? CurrentCategory.Category.Description : null;

        public override bool CanScroll => false;

        public override bool HasNextPage => true;

        /// <summary>
        /// Only the LorlaDex platform type makes this tab depend on an internet connection.
        /// </summary>
        protected override bool RequiresInternet => PlatformUtility.PlatformType == PlatformType.LorlaDex;

        protected override string NoInternetText => StringTranslator.T("Connect to the internet to see more grid sets.", "Add Grid Set Window");

        public string CommunityContentLabel => OnlineGridsTabViewModel.CommunityContentLabel;

        public string CommunityContentDescription => OnlineGridsTabViewModel.CommunityContentDescription;

        public string BlankGridSetName => BlankGridSetTabViewModel.BlankGridSetTabName;

        public string BlankGridSetDescription => BlankGridSetTabViewModel.BlankGridSetTabDescription;

        public LorladexCategoriesCache Cache { get; private set; }

        public LorladexCategoryViewModel Root { get; private set; }

        public LorladexCategoryViewModel CurrentCategory => CategoryNavigator.CurrentCategory as LorladexCategoryViewModel;

        public override ViewModelBase AdditionalButtons => _languageViewModel;

        public AddGridSetTabViewModel(BrowserWindowViewModelBase window, LanguageViewModel languageViewModel) : base(window)
        {
            _languageViewModel = languageViewModel;
            // Registered as a disposable handler, so the language subscription is removed when
            // this tab is disposed.
            AddDisposableEventHandler(
                h => _languageViewModel.SelectedLanguageChanged += h,
                h => _languageViewModel.SelectedLanguageChanged -= h,
                OnLanguageChanged
                );
            AddDisposeAction(DisposeCategories);

            // Called directly so that Cache, Root and CategoryNavigator exist before anything
            // reads Name or starts a search.
            OnLanguageChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Both commands are created on first access and then reused.
        /// </summary>
        public ICommand BlankGridSetCommand => _blankGridSetCommand ?? (_blankGridSetCommand = new RelayCommand(
            () => GoToPage(AddDisposable(new BlankGridSetTabViewModel(Window, _languageViewModel.SelectedLanguage)))));

        public ICommand CommunityContentCommand => _communityContentCommand ?? (_communityContentCommand = new RelayCommand(
            GoToCommunityContentTab));

        private void GoToCommunityContentTab()
        {
            GoToPage(AddDisposable(new OnlineGridsTabViewModel(Window, _languageViewModel, this)));
        }

        internal void GoToCategoryGrids(OnlineGridsGridBundleCategory category)
        {
            GoToPage(AddDisposable(new OnlineGridsTabViewModel(Window, _languageViewModel, this, category.Name, null, null, null,
                new SelectedCategory(category.CategoryType, category.Slug))));
        }

        internal void GoToAuthorGrids(AuthorCategoryResultViewModel authorCategory)
        {
            GoToPage(AddDisposable(new OnlineGridsTabViewModel(Window, _languageViewModel, this,
                string.Format(StringTranslator.T("{0}'s grid sets", "Add Grid Set Window"), authorCategory.Caption),
                string.Format(StringTranslator.T("Download grid sets shared online by {0}", "Add Grid Set Window"), authorCategory.Caption),
                null, authorCategory.FullName)));
        }

        private void OnLanguageChanged(object sender, EventArgs e)
        {
            // The previous cache, root and navigator are disposed first. The old navigator's
            // handler is also detached, so it can no longer trigger searches.
            DisposeCategories();

            Cache = new LorladexCategoriesCache(_languageViewModel.Locale);
            Root = new LorladexCategoryViewModel(_languageViewModel.Locale);
            CategoryNavigator = AddDisposable(new CategoryNavigationViewModel(Root));

            CategoryNavigator.CurrentCategoryChanged += OnCurrentCategoryChanged;
            NotifyOfPropertyChange("TabDescription");
            Search(true);
        }

        private void OnCurrentCategoryChanged(object sender, EventArgs e)
        {
            NotifyOfPropertyChange("TabDescription");
            Search(true);
        }

        /// <summary>
        /// The token stops the task only if cancellation happens before it starts. After that, the
        /// token is passed on to ResultPanel.Add.
        /// </summary>
        protected override void Search(CancellationToken cancellationToken)
        {
            Task.Run(() => 
            {
                try
                {
                    // On LorlaDex the no-results state is cleared and loading is shown even at the
                    // root. On other platforms loading is shown only inside a category.
                    if (PlatformUtility.PlatformType == PlatformType.LorlaDex)
                        NoSearchResults = false;
                    ResultPanel.IsLoading = !CategoryNavigator.IsRoot || PlatformUtility.PlatformType == PlatformType.LorlaDex;

                    Cache.UpdateConnection();

                    ResultPanel.Add(cancellationToken,
                        CategoryNavigator.IsRoot
                        ? GetRootCategories()
                        : CurrentCategory.GetAllItems(Cache, CategoryType.GridSet)
                        );
                }
                catch (Exception e)
                {
                    // The error is logged and not rethrown. The finally block still clears the
                    // loading state and recomputes NoSearchResults.
                    Logger.Instance.Error("Failed to get lorladex grid sets - " + e);
                }
                finally
                {
                    if (PlatformUtility.PlatformType == PlatformType.LorlaDex)
                        NoSearchResults = ResultPanel.Results.Count == 0;
                    ResultPanel.IsLoading = false;
                }
            }, cancellationToken);
        }

        /// <summary>
        /// Yields lazily: local categories first, then online grid set categories. The online
        /// request happens only when enumeration reaches it.
        /// </summary>
        private IEnumerable<LorladexCategoryViewModel> GetRootCategories()
        {
            foreach (var category in CurrentCategory.GetLocalCategories())
            {
                yield return category;
            }

            foreach (var category in CurrentCategory.GetOnlineCategories(Cache, false, CategoryType.GridSet))
            {
                yield return category;
            }
        }

        internal override Task<BrowserItemChosenResult> BrowserItemChosen(SearchResultViewModelBase result)
        {
            // A chosen grid set opens the online details page, and Cancel is returned instead of
            // deferring to the base handling. Other results go to the base.
            if (result is GridSetResultViewModel gridSet)
            {
                GoToPage(AddDisposable(new OnlineGridSetDetailsTabViewModel(Window, gridSet, this, _languageViewModel)));
                return Task.FromResult(BrowserItemChosenResult.Cancel);
            }

            return base.BrowserItemChosen(result);
        }

        /// <summary>
        /// Every step is null-checked, so this works on the first language change in the
        /// constructor and again at disposal.
        /// </summary>
        private void DisposeCategories()
        {
            Root?.Dispose();
            Cache?.Dispose();
            if (CategoryNavigator != null)
            {
                CategoryNavigator.CurrentCategoryChanged -= OnCurrentCategoryChanged;
                CategoryNavigator.Dispose();
            }
        }
    }
}
