/*
 * Runs the web search tab of the picture browser through a search service built over a single
 * cached web source. Thumbnails are downloaded as each result view model is created. Choosing a
 * result downloads the full image while a connecting progress state is shown, then lets the choice
 * continue. The cache belongs to this view model, so repeated terms in the tab reuse earlier
 * results.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Picture.Services;
using SyreVan.Symbols;
using SyreVan.Text.TextProcessing.Symboliser;
using SyreVan.Translation;

// ReSharper disable RedundantPropertyName
// ReSharper disable PossibleMultipleEnumeration

namespace SyreVan.Grids.Grid3.Modules.Windows.Picture.ViewModels
{
    public class WebSearchViewModel : PictureSearchTabViewModelBase
    {
        private readonly IPictureSearchService _searchService;
        private readonly IPictureSearchSource _searchSource;
        private ICommand _searchWebCommand;

        public WebSearchViewModel(BrowserWindowViewModelBase window, string searchText)
            : base(window)
        {
            // The same cached instance backs both the search service and SearchSources, so both
            // share one cache.
            _searchSource = new CachedPictureSearchSource(new WebPictureSearchSource());
            _searchService = new PictureSearchService(new[] { _searchSource });

            SearchBar = new SearchBarViewModel(this, false, searchText, true);
        }

        public override string Name
        {
            get { return StringTranslator.T("Web search", "Picture Browser Window"); }
        }

        protected override bool RequiresInternet
        {
            get { return true; }
        }

        protected override IPictureSearchService SearchService
        {
            get {  return _searchService; }
        }

        public override bool FocusSearchBarOnLoad { get; } = true;

        public override ViewModelBase AdditionalButtons
        {
            get { return new WebSearchWindowButtonsViewModel(); }
        }

        public ICommand SearchWebCommand
        {
            get { return _searchWebCommand ?? (_searchWebCommand = new RelayCommand(p => Search(true))); }
        }

        protected override IPictureSearchSource[] SearchSources => new[] { _searchSource };

        protected override SearchResultViewModelBase CreateSearchResultViewModel(PictureSearchResult result)
        {
            var vm = base.CreateSearchResultViewModel(result);

            var webResult = result as WebPictureSearchResult;
            // Only web results have a thumbnail to fetch. The download blocks until it finishes,
            // and a failed one leaves ImageSymbol null.
            if (webResult != null)
                vm.ImageSymbol = webResult.LoadThumbnail();

            return vm;
        }

        internal override async Task<BrowserItemChosenResult> BrowserItemChosen(SearchResultViewModelBase result)
        {
            await DoAsyncAction(FormSubmitProgressStyle.Connecting, async () =>
            {
                Form.SetStatusSubmitting("Downloading picture...");

                var pictureResult = (PictureSearchResultViewModel)result;
                pictureResult.IsDownloadingFullImage = true;
                try
                {
                    // If the full download fails or is not an image, the model keeps its thumbnail
                    // and the choice still continues.
                    await ((WebPictureSearchResult)pictureResult.Model).LoadFullImageAsync();
                }
                finally
                {
                    // Reset in finally so the item's downloading state clears even if loading
                    // throws.
                    pictureResult.IsDownloadingFullImage = false;
                }
            });

            return BrowserItemChosenResult.Continue;
        }
    }

    public class WebSearchWindowButtonsViewModel : ViewModelBase
    {
        public WebSearchWindowButtonsViewModel()
        {
        }
    }
}
