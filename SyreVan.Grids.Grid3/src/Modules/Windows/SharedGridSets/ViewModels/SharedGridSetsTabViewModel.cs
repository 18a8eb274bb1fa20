/*
 * Lists the grid sets the user has shared online. A search asks the online client for
 * "SharedScreen" bundles in the UI locale, sorts them by display name and adds them as results.
 * The Add command stays disabled while a search runs and is enabled when it finishes. The Details
 * command follows whether an item is selected. Choosing a shared result opens its details page
 * rather than continuing with the base handling.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Services;
using SyreVan.Translation;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Grid3ITranslationService = SyreVan.Grids.Grid3.Framework.Translation.ITranslationService;

namespace SyreVan.Grids.Grid3.Modules.Windows.SharedGridSets.ViewModels
{
    public class SharedGridSetsTabViewModel : UserOnlineGridSetsTabViewModelBase
    {
        private readonly GridExplorerViewModelBase _explorerViewModel;
        private readonly RelayCommand _detailsCommand;
        private readonly AdditionalButtonsViewModel _additionalButtons;

        public override string Name { get { return StringTranslator.T("Online Grids", "Shared Grid Sets Window"); } }
        public override string TabDescription { get { return StringTranslator.T("Grid sets you have shared online so that anyone can use them", "Shared Grid Sets Window"); } }
        public RelayCommand AddCommand { get; }

        #region Constructor / Destructor

        public SharedGridSetsTabViewModel(GridExplorerViewModelBase explorerViewModel, BrowserWindowViewModelBase parentWindow)
            : base(parentWindow)
        {
            _explorerViewModel = explorerViewModel;

            // Add starts disabled until the first search finishes. The share-selection page it
            // opens is registered with AddDisposable.
            AddCommand = new RelayCommand(o => GoToPage(AddDisposable(new SelectGridSetToShareTabViewModel(Window, this)))) { IsEnabled = false };

            // Details acts on the selected item as a shared result, and starts disabled until
            // something is selected.
            _detailsCommand = new RelayCommand(o => GoToDetailsTab(SelectedItem as SharedGridSetResultViewModel)) { IsEnabled = false };
            _additionalButtons = new AdditionalButtonsViewModel(HorizontalAlignment.Right);
            _additionalButtons.Add(StringTranslator.T("_Add", "Shared Grid Sets Window"), AddCommand);
            // Details is registered as the default button.
            _additionalButtons.Add(StringTranslator.T("_Details", "Shared Grid Sets Window"), _detailsCommand, isDefault: true);
            // Keeps the enabled state of Details in step with HasSelectedItem.
            this.AddPropertyChangedEventHandler(() => HasSelectedItem, OnHasSelectedItemChanged);
        }

        #endregion

        #region Properties

        public override ViewModelBase AdditionalButtons { get { return _additionalButtons; } }

        #endregion

        #region Methods

        public void GoToDetailsTab(SharedGridSetResultViewModel result)
        {
            GoToPage(AddDisposable(new SharedGridSetDetailsTabViewModel(Window, result, this, _explorerViewModel, _onlineGridsClient)));
        }

        protected override void DoSearchInternal(CancellationToken cancellationToken)
        {
            // Command state is changed through InvokeOnUIThread because it is bound to the UI
            // while the search body runs.
            this.InvokeOnUIThread(() => AddCommand.IsEnabled = false);

            var locale = ServiceContainer.GlobalInstance.GetService<Grid3ITranslationService>().GetUiLocale(false);

            // The first three characters of the UI locale name are sent as both locale arguments.
            // For example, "en-GB" gives "en-".
            var task = _onlineGridsClient.GetGridBundlesAsync(null, null, locale.Name.Substring(0, 3), locale.Name.Substring(0, 3), null, "SharedScreen", cancellationToken: cancellationToken);

            // Result blocks until the bundles have been fetched or the token cancels the request.
            var gridBundles = task.Result;

            ResultPanel.IsLoading = false;

            NoSearchResults = !gridBundles.Any();

            if (!NoSearchResults)
            {
                // Each bundle is paired with no licence purchase.
                AddGridBundleSearchResults(gridBundles.OrderBy(g => g.DisplayName).Select(g => Tuple.Create(g, default(ProductPurchase))), true, cancellationToken);
            }

            this.InvokeOnUIThread(() => AddCommand.IsEnabled = true);
        }

        internal override Task<BrowserItemChosenResult> BrowserItemChosen(SearchResultViewModelBase result)
        {
            var res = result as SharedGridSetResultViewModel;
            // Results of any other type are handled by the base class.
            if (res == null) return base.BrowserItemChosen(result);

            // The result's image is queued for refresh before the details page opens.
            RefreshImageQueue(res);
            GoToDetailsTab(res);
            // The choice is reported as Cancel once the details page has been opened.
            return Task.FromResult(BrowserItemChosenResult.Cancel);
        }

        private void OnHasSelectedItemChanged(object sender, bool e)
        {
            // e is the new HasSelectedItem value.
            _detailsCommand.IsEnabled = e;
        }

        #endregion
    }
}
