/*
 * Shows grid sets from Online Grids alongside locally backed-up grid sets, narrowed by a curated
 * category, the selected filters, the search text and the selected language. Each search refreshes
 * the connection, rebuilds the category and filter buttons when needed, gathers matching local
 * sets and then fetches online bundles, waiting for the result. Local sets are listed first,
 * followed by online bundles whose alternative version group has no local copy. Choosing a
 * category, asking for more of a group, or choosing a grid set opens a new page through GoToPage
 * instead of searching in place. Each page carries its starting filters in
 * _defaultSelectedCategories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.Controls.ViewModels;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.SharedGridSets.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Services;
using SyreVan.Threading;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
  public class OnlineGridsTabViewModel : OnlineGridSetsTabViewModelBase
  {
    /// <summary>
    /// Used as the tab's name when the constructor is given none.
    /// </summary>
    public static string CommunityContentLabel
    {
      get
      {
        return StringTranslator.T("Online Grids", "Shared Grid Sets Window");
      }
    }

    public static string CommunityContentDescription
    {
      get
      {
        return string.Format(StringTranslator.T("Browse grid sets shared online by our community of {0} users.", "Add Grid Set Window"), PlatformUtility.AppName);
      }
    }

    /// <summary>
    /// Sent as the search id when the page shows the community home page.
    /// </summary>
    private const string _communityContentSearchKey = "CommunityContent";
    
    private readonly string _name;
    private readonly string _description;
    protected readonly LanguageViewModel _languageViewModel;
    private readonly string _searchKey;
    private readonly string _authorSlug;
    private readonly AddGridSetTabViewModel _parentTab;
    private readonly bool _canDisplayCommunityContentPage;

    /// <summary>
    /// Set when the language changes, so that UpdateCategories rebuilds the buttons even though
    /// they already exist.
    /// </summary>
    private bool _forceUpdateCategories;
    /// <summary>
    /// The filters a page starts with. UpdateDefaultSelectedCategories replaces them with the
    /// current selection, and after each rebuild they are selected again on the new filter button.
    /// </summary>
    private IEnumerable<SelectedCategory> _defaultSelectedCategories;

    private OnlineGridsFiltersViewModel _filterSelectionButton;
    private OnlineGridsCategorySelectionViewModel _categorySelectionButton;

    public OnlineGridsTabViewModel(
      BrowserWindowViewModelBase window, 
      LanguageViewModel languageViewModel, 
      AddGridSetTabViewModel parentTab, 
      string name = null, 
      string description = null, 
      string searchKey = null, 
      string authorSlug = null, 
      params SelectedCategory[] defaultSelectedCategories)
      : base(window, parentTab.Cache.OnlineGridsClient)
    {
      _name = (name ?? CommunityContentLabel);
      _description = (description ?? CommunityContentDescription);
      _languageViewModel = languageViewModel;
      _searchKey = searchKey;
      _authorSlug = authorSlug;
      _parentTab = parentTab;
      _defaultSelectedCategories = defaultSelectedCategories;
      // True only with no curated category slug, no author and no search key. For example, with no
      // default categories FirstOrDefault gives null and ?.Slug gives null, so only the author and
      // key decide. A curated entry whose slug is null also counts as none.
      _canDisplayCommunityContentPage = (_defaultSelectedCategories.FirstOrDefault(c => c.Type == CategoryType.CuratedCategory)?.Slug == null) && (_authorSlug == null) && (_searchKey == null);
      
      CategoriesAndFilters = new BulkChangeObservableCollection<FilterItemViewModelBase>();
      SearchBar = AddDisposable(new SearchBarViewModel(this));
      // Results are grouped by GroupName; MoreSearchResults looks up a group by that same name.
      CreateGroupedItems().SetGroupDescription(x => x.GroupName);
      
      // The handler is removed again when this tab is disposed.
      AddDisposableEventHandler(h => _languageViewModel.SelectedLanguageChanged += h, h => _languageViewModel.SelectedLanguageChanged -= h, OnLanguageChanged);
      // On dispose the buttons are released without saving their selection as defaults.
      AddDisposeAction(() => DisposeFilterButtons(false));
      
      Search(true);
    }

    public sealed override string Name
    {
      // Shows "Search" while the search bar has text. DoSearchInternal raises a change notice for
      // Name on every search.
      get { return IsSearching ? StringTranslator.T("Search", "Add Grid Set Window") : _name; }
    }
    public sealed override string TabDescription
    {
      get { return _description; }
    }
    public override ViewModelBase AdditionalButtons
    {
      get { return _languageViewModel; }
    }
    public BulkChangeObservableCollection<FilterItemViewModelBase> CategoriesAndFilters { get; private set; }

    /// <summary>
    /// Always reports a further page.
    /// </summary>
    public override bool HasNextPage { get { return true; } }

    public override void OnNavigated()
    {
      SelectedItem = null;
      base.OnNavigated();
    }

    private void OnLanguageChanged(object sender, EventArgs e)
    {
      _forceUpdateCategories = true;
      Search(true);
    }

    private void UpdateCategories()
    {
      if (_parentTab.Cache == null)
      {
        return;
      }

      if (_parentTab.Root == null)
      {
        return;
      }

      // The buttons are reused unless a rebuild is forced, either button is missing, or the filter
      // list is empty; an empty filter list is therefore retried on every search.
      if ((_forceUpdateCategories == false)
      && (_categorySelectionButton != null)
      && (_filterSelectionButton != null)
      && (_filterSelectionButton.Filters.Any()))
      {
        return;
      }

      _forceUpdateCategories = false;

      // Saves the current selection as the defaults before the old buttons are released.
      DisposeFilterButtons(true);

      // The slug of the first curated category among the defaults, or null when there is none.
      var curatedCategorySlug = _defaultSelectedCategories.Where(c => c.Type == CategoryType.CuratedCategory)?.FirstOrDefault()?.Slug;
      _categorySelectionButton = new OnlineGridsCategorySelectionViewModel(_parentTab.Root, _parentTab.Cache, curatedCategorySlug);
      _filterSelectionButton = new OnlineGridsFiltersViewModel(_parentTab.Root, _parentTab.Cache);

      if (!_defaultSelectedCategories.Any())
      {
        // With no defaults, the new buttons' own selection becomes the defaults, including a
        // curated entry whose slug may be null.
        UpdateDefaultSelectedCategories();
      }

      // Reupdate the selected filers as this will have been reset by the update to the categories
      foreach (var f in _defaultSelectedCategories.Select(c => _filterSelectionButton.Filters.FirstOrDefault(f => f.Slug == c.Slug && f.CategoryType == c.Type)).Where(f => f != null))
      {
        f.IsSelected = true;
      }
      
      // These handlers are detached in DisposeFilterButtons before the buttons are disposed.
      _categorySelectionButton.CategorySelected += OnCategorySelected;
      _filterSelectionButton.SelectedFiltersChanged += OnSelectedFiltersChanged;
      
      // The visible list is replaced through the UI thread's dispatcher.
      ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
      {
        CategoriesAndFilters.Clear();
        CategoriesAndFilters.Add(_categorySelectionButton);
        CategoriesAndFilters.Add(_filterSelectionButton);
      });
    }

    private void OnCategorySelected(object sender, CategorySelectionOptionViewModel categoryOption)
    {
      // True when the chosen category is already one of this page's starting categories, as on a
      // page opened for that category.
      var categoryHasDefaultSearch = categoryOption.Category != null && _defaultSelectedCategories.Any(c => c.Slug == categoryOption.Category.Category.Slug && c.Type == categoryOption.Category.Category.CategoryType);
      
      // Create a new version of this page
      // Do not directly search because the user could decide to go back or we want to keep the search for featured catgory pages
      if (categoryOption.Category != null)
      {
        // Example: on the home page the defaults are empty, so choosing a category opens a new
        // page. On that new page, choosing the same category again does nothing unless the search
        // bar has text. A null category never opens a page.
        if (IsSearching || !categoryHasDefaultSearch)
        {
          // If not a featured page then add the categories to the filters to use when searching
          var defaultSelectedCategories = GetSelectedFilters().Concat(new[] { new SelectedCategory(CategoryType.CuratedCategory, categoryOption.Category.Category.Slug) }).ToArray();
          GoToPage(new OnlineGridsTabViewModel(Window, _languageViewModel, _parentTab, categoryOption.Category.DisplayName, defaultSelectedCategories: defaultSelectedCategories));
        }
      }
    }

    private void OnSelectedFiltersChanged(object sender, EventArgs e)
    {
      Search(true);
    }

    private ICommand _removeFilterCommand;
    public ICommand RemoveFilterCommand
    {
      get
      {
        // Created on first use and then reused.
        return _removeFilterCommand ?? (_removeFilterCommand = new RelayCommand(o => RemoveFilter(o as FilterItemViewModelBase)));
      }
    }

    private void RemoveFilter(FilterItemViewModelBase filter)
    {
      // A null argument, or one that is not a FilterItemViewModelBase, changes nothing.
      if (filter != null)
      {
        CategoriesAndFilters.Remove(filter);
        Search(true);
      }
    }

    private ICommand _moreCommand;
    public ICommand MoreCommand
    {
      get
      {
        return _moreCommand ?? (_moreCommand = new RelayCommand(o => MoreSearchResults((string)o)));
      }
    }

    /// <summary>
    /// Opens the full list behind one result group as a new page. The page is named after the
    /// group, keeps the current filters and searches with the group's key. Because it has a search
    /// key, that page can never be the community home page.
    /// </summary>
    private void MoreSearchResults(string groupName)
    {
      // Find the correct result
      var result = Items.FirstOrDefault(r => r.GroupName == groupName)
                     as SharedGridSetResultViewModel;

      // Nothing happens when the group's first item is not a SharedGridSetResultViewModel or has
      // no search key.
      if (result != null && !string.IsNullOrEmpty(result.SearchKey))
      {
        GoToPage(new OnlineGridsTabViewModel(Window, _languageViewModel, _parentTab, name: groupName, searchKey: result.SearchKey, defaultSelectedCategories: GetSelectedFilters()));
      }
    }

    private SelectedCategory[] GetSelectedFilters()
    {
      // Reads the filter button directly, so it needs the buttons to exist.
      return _filterSelectionButton.SelectedFilters.Select(f => new SelectedCategory(f.CategoryType, f.Slug)).ToArray();
    }

    public bool IsSearching
    {
      // False until the search bar exists.
      get { return SearchBar != null && SearchBar.HasSearchText; }
    }

    protected override bool IsBackCommandEnabled
    {
      get { return IsSearching; }
    }

    protected override void BackCommandImplementation()
    {
      // Back clears the search text instead of leaving the page.
      if (IsBackCommandEnabled)
      {
        SearchBar.Clear();
      }
    }

    protected override void DoSearchInternal(CancellationToken cancellationToken)
    {
      // Attempt to aquire user tokens before retrieving categories, filters and gridsets that require authentication
      _parentTab.Cache.UpdateConnection();
      UpdateCategories();

      // While searching, the selected category is hidden and its slug is left out of the filters
      // below.
      _categorySelectionButton.HideSelectedCategory = IsSearching;
      NotifyOfPropertyChange("Name");
      UpdateBackCommandIsEnabled();
      
      // Slugs of the selected filters, leaving out empty ones.
      var categoryFilterSlugs = _filterSelectionButton.SelectedFilters.Select(f => f.Slug).Where(s => !string.IsNullOrEmpty(s)).ToList();
      
      if (!_categorySelectionButton.HideSelectedCategory && !string.IsNullOrEmpty(_categorySelectionButton.SelectedCategory.Category.Category.Slug))
      {
        categoryFilterSlugs.Add(_categorySelectionButton.SelectedCategory.Category.Category.Slug);
      }

      // Check for community content home search
      IsCommunityContentPage = _canDisplayCommunityContentPage && !SearchBar.HasSearchText;
      // An explicit search key wins. Otherwise the community key is used on the home page, else
      // null. Example: on the home page with no text the id is "CommunityContent"; once the user
      // types, the id is null and local sets are searched too.
      var id = _searchKey ?? (IsCommunityContentPage ? _communityContentSearchKey : null);

      var searchLanguage = _languageViewModel.SelectedLanguage;

      // Allow a locally backed up collection to be searched
      var localCollections = Enumerable.Empty<GridSetTemplatesSearchResultViewModel>();
      if (id == null)
      {
        // Only support search for the mine author type
        if (string.IsNullOrEmpty(_authorSlug) || AuthorCategoryResultViewModel.Lorladex.FullName == _authorSlug)
        {
          localCollections = _parentTab.Cache.GetLocalGridSetsWithCategories(_parentTab.Root);
          if (SearchBar.HasSearchText)
          {
            // Matches the lowercased search text anywhere in the caption, description and author
            // words from GetSearchKeyWords, so "Food" finds "food" inside a description.
            localCollections = localCollections.Where(x => GetSearchKeyWords(x).Contains(SearchBar.SearchText.ToLower()));
          }
          if (categoryFilterSlugs.Any())
          {
            // Keeps local sets whose category full names pass ContainsAll against every filter
            // slug.
            localCollections = localCollections.Where(g => g.Categories.Select(c => c.FullName).ContainsAll(categoryFilterSlugs));
          }
        }
      }

      // Stays empty when the online fetch fails but local sets exist.
      var featuredAndOnlineCollections = new Tuple<OnlineGridsGridBundle, ProductPurchase>[] { };
      try
      {
        // Filter slugs are joined with "|", so ["a","b"] is sent as "a|b". The author slug and id
        // are sent only when there is no search text. Result blocks this call until the fetch
        // finishes.
        featuredAndOnlineCollections = _onlineGridsClient.GetGridBundlesAsync(string.Join("|", categoryFilterSlugs), SearchBar.SearchText,
                                                                              searchLanguage, searchLanguage,
                                                                              SearchBar.HasSearchText ? null : _authorSlug,
                                                                              SearchBar.HasSearchText ? null : id).Result.WithPurchaseInformation(_parentTab.Cache);
      }
      catch (Exception ex)
      {
        // Ignore the errors if they have some local collections to continue to show
        if (!localCollections.Any())
        {
          // With nothing local to show, the failure goes back to the caller; otherwise it is
          // logged and the local sets are shown.
          throw;
        }
        else
        {
          Logger.Instance.ErrorFormat("OnlineGridSetsTabViewModel search failed: {0}", ex);
        }
      }
      
      // A search replaced while it was fetching stops here, before touching the results.
      if (cancellationToken.IsCancellationRequested) { return; }

      ResultPanel.IsLoading = false;
      // Set only when both the local and the online lists are empty.
      NoSearchResults = !localCollections.Any() && !featuredAndOnlineCollections.Any();

      // Keep track of local alternative versions to they can be excluded from the online bundles
      var localAlternativeVersions = new HashSet<string>();

      // Add local collections first
      foreach (var localCollection in localCollections)
      {
          // Each local set is added on its own, before any online bundle, so local copies come
          // first.
          ResultPanel.Add(cancellationToken, localCollection.Yield().Cast<SearchResultViewModelBase>(), false, false);
          if (!string.IsNullOrEmpty(localCollection.AlternativeVersionGroup))
          {
            localAlternativeVersions.Add(localCollection.AlternativeVersionGroup);
          }
      }

      // Remove any bundles with locally backed up alternative versions
      featuredAndOnlineCollections = featuredAndOnlineCollections.Where(g => string.IsNullOrEmpty(g.Item1.AlternativeVersionGroup) || !localAlternativeVersions.Contains(g.Item1.AlternativeVersionGroup)).ToArray();

      if (featuredAndOnlineCollections.Any())
      {
        AddGridBundleSearchResults(featuredAndOnlineCollections, cancellationToken: cancellationToken);
      }
    }

    private bool _isCommunityContentPage;
    private bool IsCommunityContentPage
    {
      get { return _isCommunityContentPage; }
      set
      {
        _isCommunityContentPage = value;
        NotifyOfPropertyChange(()=> IsCommunityContentPage);
      }
    }

    internal override Task<BrowserItemChosenResult> BrowserItemChosen(SearchResultViewModelBase result)
    {
      var onlineGridResult = result as SharedGridSetResultViewModel;
      if (onlineGridResult != null)
      {
        // A shared grid set result has its images refreshed, then goes on to the checks below.
        RefreshImageQueue(onlineGridResult);
      }
      var gridSetResult = result as GridSetResultViewModel;
      if (gridSetResult != null)
      {
        GoToPage(AddDisposable(new OnlineGridSetDetailsTabViewModel(Window, gridSetResult, _parentTab, _languageViewModel)));
        // The details page handles the chosen grid set, so Cancel stops the base class from acting
        // on it.
        return Task.FromResult(BrowserItemChosenResult.Cancel);
      }
      return base.BrowserItemChosen(result);
    }

    private void UpdateDefaultSelectedCategories()
    {
      // Does nothing unless both buttons exist.
      if ((_categorySelectionButton != null) && (_filterSelectionButton != null))
      {
        // Use the current filters results to search the next time the tab is navigated
        _defaultSelectedCategories = GetSelectedFilters().Concat(new[] { new SelectedCategory(CategoryType.CuratedCategory, _categorySelectionButton.SelectedCategory.Category?.Category?.Slug) }).ToArray();
      }
    }

    private void DisposeFilterButtons(bool storePreviousCategories)
    {
      // True from UpdateCategories, so a rebuild keeps the user's choices; false on dispose.
      if (storePreviousCategories)
      {
        UpdateDefaultSelectedCategories();
      }

      if (_categorySelectionButton != null)
      {
        // Handlers are detached before Dispose, and the fields are set to null so UpdateCategories
        // creates new buttons.
        _categorySelectionButton.CategorySelected -= OnCategorySelected;
        _categorySelectionButton.Dispose();
        _categorySelectionButton = null;
      }

      if (_filterSelectionButton != null)
      {
        _filterSelectionButton.SelectedFiltersChanged -= OnSelectedFiltersChanged;
        _filterSelectionButton.Dispose();
        _filterSelectionButton = null;
      }
    }

    private static string GetSearchKeyWords(GridSetResultViewModel gridSetResult)
    {
        // A null description adds an empty part. The author part is always Lorladex's display
        // name, whatever the grid set.
        return gridSetResult.Caption.ToLower() + " " +(gridSetResult.Description != null ? gridSetResult.Description.ToLower() : string.Empty) + " " + AuthorCategoryResultViewModel.Lorladex.DisplayName.ToLower();
    }
  }
}
