/*
 * Runs a picture search on a background task and feeds the outcome to the result panel. Search
 * first chooses between browsing the current category and a name search. It then collects matches
 * from the search service through a per-item callback and sorts them. Category view models are
 * added first, then picture view models. Derived tabs supply the sources and the service, and may
 * override sorting, category creation, filtering and view model creation.
 */
namespace SyreVan.Grids.Grid3.Modules.Windows.Picture.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    
    using SyreVan.Logging;
    using Windows.Framework.ViewModels;
    using Modules.Windows.Picture.Services;
    using SyreVan.Translation;

    using SyreVan.Text.TextProcessing.Symboliser;

    public abstract class PictureSearchTabViewModelBase : BrowserTabViewModelBase
    {
        protected PictureSearchTabViewModelBase(BrowserWindowViewModelBase window)
            : base(window)
        {
            // Result items are grouped by GroupName, which for pictures is the translated search
            // source name.
            CreateGroupedItems().SetGroupDescription(x => x.GroupName);
        }

        public override bool CanScroll => false;

        protected override void Search(CancellationToken cancellationToken)
        {
            IPictureSearchSource[] sourcesToSearch = SearchSources;
            // Example: a navigator set and search text "  " gives Category, searching by
            // CurrentCategory.FullName; text "cat" gives Name.
            PictureSearchSourceType sourceType = CategoryNavigator != null && (SearchBar == null || string.IsNullOrWhiteSpace(SearchBar.SearchText))
                ? PictureSearchSourceType.Category
                : PictureSearchSourceType.Name;
            List<CategoryResultViewModelBase> categories = sourceType == PictureSearchSourceType.Category
                ? CreateCategoryResultViewModels()
                : null;
            string searchText = sourceType == PictureSearchSourceType.Category
                ? CategoryNavigator.CurrentCategory.FullName
                : SearchBar.SearchText;

            // With no sources, or with neither categories nor search text, this sets
            // NoSearchResults and starts no task.
            if (sourcesToSearch == null || sourcesToSearch.Length < 1 || ((categories == null || categories.Count == 0) && string.IsNullOrWhiteSpace(searchText)))
            {
                NoSearchResults = true;
                return;
            }

            ResultPanel.IsLoading = true;

            Task task = Task.Run(() =>
            {
                // The lock lets DoPerIcon be called concurrently without corrupting the shared
                // list.
                var resultsLock = new object();

                List<PictureSearchResult> results = new List<PictureSearchResult>();

                bool DoPerIcon(PictureSearchResult result)
                {
                    // Returns false once cancellation is requested. Otherwise it returns true,
                    // even for results that the filter drops.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        return false;
                    }

                    if (ShouldShowPicture(result))
                    {
                        lock (resultsLock)
                        {
                            results.Add(result);
                        }
                    }

                    return true;
                }

                try
                {
                    SearchService.Search(sourcesToSearch, searchText, DoPerIcon, sourceType);
                    results = SortResults(results, sourceType);
                }
                catch (Exception e)
                {
                    Logger.Instance.ErrorFormat("Image Search caused exception: " + e);
                    // A failed search is logged and treated as no pictures, so any categories can
                    // still be shown.
                    results = null;
                }

                if (!cancellationToken.IsCancellationRequested)
                {
                    if ((results == null || results.Count == 0)
                        && (categories == null || categories.Count == 0))
                    {
                        NoSearchResults = true;
                    }
                    else
                    {
                        // Categories go in before pictures, and OnShowingCategoryResultViewModel
                        // sees each one as the same instance passes through.
                        ResultPanel.Add(cancellationToken, categories, c =>
                            {
                                OnShowingCategoryResultViewModel(c);
                                return c;
                            },
                            false);

                        ResultPanel.Add(cancellationToken, results, CreateSearchResultViewModel, false);
                    }
                }
            });

            // Only exceptions that escape the task body, such as from the result panel, reach this
            // continuation.
            task.ContinueWith(t => Logger.Instance.Info($"Picture search failed: {t.Exception}"), TaskContinuationOptions.OnlyOnFaulted);
        }

        protected virtual List<PictureSearchResult> SortResults(List<PictureSearchResult> results, PictureSearchSourceType searchType)
        {
            return results;
        }
        
        protected virtual List<CategoryResultViewModelBase> CreateCategoryResultViewModels()
        {
            return null;
        }

        protected virtual void OnShowingCategoryResultViewModel(CategoryResultViewModelBase result)
        {

        }

        protected virtual SearchResultViewModelBase CreateSearchResultViewModel(PictureSearchResult result)
        {
            return new PictureSearchResultViewModel(result, StringTranslator.T(result.SearchSource.Name, "Symbol Libraries"));
        }

        protected virtual bool ShouldShowPicture(PictureSearchResult searchResult)
        {
            // Pictures without a caption are dropped unless they are web results.
            return !string.IsNullOrEmpty(searchResult.Caption) || searchResult is WebPictureSearchResult;
        }

        protected abstract IPictureSearchSource[] SearchSources { get; }
        protected abstract IPictureSearchService SearchService { get; }
    }
}
