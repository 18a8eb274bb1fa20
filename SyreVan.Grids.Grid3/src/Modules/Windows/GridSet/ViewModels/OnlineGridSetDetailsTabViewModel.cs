/*
 * Shows the details of one online grid set and drives how it is added. A submit does one of three
 * things: it starts a purchase, it downloads the set into Grid Explorer, or, once the set is
 * downloaded, it opens it and closes the window. A purchase finishes asynchronously: OnSubmit sets
 * IsProcessingPayment and starts it, and OnLicenceChanged later clears the flag and resubmits.
 * That resubmit reaches the download branch once no purchase item is returned. DownloadedGridSet
 * switches the OK and Cancel texts to Open and Close. The constructor also wires category and
 * author entries to navigate the parent tab, and lets an alternative version open in a new details
 * page.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    public class OnlineGridSetDetailsTabViewModel : GridSetDetailsTabViewModel
    {
        private readonly IProductLicenceManager _licenceManager;
        /// <summary>
        /// True from the start of a purchase until OnLicenceChanged sees the matching product
        /// change. While it is true, CanSubmit blocks submitting.
        /// </summary>
        private bool _isProcessingPayment;
        private GridSetItemViewModel _downloadedGridSet;

        [DependsOn(nameof(IsProcessingPayment))]
        public override bool CanSubmit => !IsProcessingPayment;

        public AlternativeVersionCollectionViewModel AlternativeVersions { get; }

        public OnlineGridSetDetailsTabViewModel(
            BrowserWindowViewModelBase window,
            GridSetResultViewModel result,
            AddGridSetTabViewModel parent,
            LanguageViewModel languageViewModel) : base(window, result, false)
        {
            AddDisposableEventHandler(h => result.PropertyChanged += h,
                                      h => result.PropertyChanged -= h,
                                      OnResultPropertyChanged);

            _licenceManager = ServiceContainer.GlobalInstance.GetService<IProductLicenceManager>();

            AddDisposableEventHandler<EventHandler<ValueEventArgs<string>>>(x => _licenceManager.LicenceChanged += x,
                                      x => _licenceManager.LicenceChanged -= x,
                                      OnLicenceChanged);

            // This constructor gives an activate command only to Topic categories and to authors,
            // so the language entry added here gets none from it.
            Categories.Collection.Add(new LanguageCategoryResultViewModel(result.Language));
            foreach (var category in Categories.Collection.OfType<OnlineGridsCategoryResultViewModel>().Where(c => c.Category.CategoryType == CategoryType.Topic))
            {
                category.ActivateCommand = new RelayCommand(() => parent.GoToCategoryGrids(category.Category));
            }
            foreach (var category in Categories.Collection.OfType<AuthorCategoryResultViewModel>())
            {
                category.ActivateCommand = new RelayCommand(() => parent.GoToAuthorGrids(category));
            }

            // Alternative versions exist only for results that have a group. Choosing one opens a
            // new details tab for that result, built with the same parent and language and
            // registered for disposal with this one.
            if (!string.IsNullOrEmpty(result.AlternativeVersionGroup))
            {
                AlternativeVersions = AddDisposable(new AlternativeVersionCollectionViewModel(parent.Cache, languageViewModel, result));
                AddDisposableEventHandler<EventHandler<GridSetResultViewModel>>(h => AlternativeVersions.AlternativeVersionChosen += h,
                                          h => AlternativeVersions.AlternativeVersionChosen -= h,
                                          (s, e) => GoToPage(AddDisposable(new OnlineGridSetDetailsTabViewModel(Window, e, parent, languageViewModel)), false));
                AdditionalDetails.Add(AlternativeVersions);
            }
        }

        public bool IsProcessingPayment
        {
            get => _isProcessingPayment;
            set
            {
                _isProcessingPayment = value;
                NotifyOfPropertyChange(nameof(IsProcessingPayment));
            }
        }

        public GridSetItemViewModel DownloadedGridSet // Gets set when downloading
        {
            get => _downloadedGridSet;
            set
            {
                _downloadedGridSet = value;
                NotifyOfPropertyChange(nameof(DownloadedGridSet));
            }
        }

        /// <summary>Gets a payment product item if there is one.</summary>
        private ProductPurchase GetPurchaseProductItem()
        {
            // Returns the licence as a purchase item only when all of these hold: the result
            // carries one, the platform is not Linux, and the licence manager reports that key as
            // Valid. Any other case yields null, which OkText and OnSubmit treat as nothing to
            // buy.
            if (Result.GridSetLicence == null || PlatformUtility.PlatformType == PlatformType.Linux ||
                _licenceManager.GetLicence(Result.GridSetLicence.LicenceKey).LicenceState != LicenceStates.Valid)
                return null;
            return Result.GridSetLicence;
        }

        [DependsOn(nameof(DownloadedGridSet))]
        public override string OkText
        {
            get
            {
                if (DownloadedGridSet != null)
                {
                    return StringTranslator.T("Open", "Add Grid Set Window");
                } 
                // Before a download, the text is the purchase price when a purchase item exists
                // and has one; otherwise it is Add.
                return GetPurchaseProductItem()?.LocalizedPrice ?? StringTranslator.T("Add", "Add Grid Set Window");
            }
        }

        [DependsOn(nameof(DownloadedGridSet))]
        public override string CancelText => DownloadedGridSet != null ? StringTranslator.T("Close", "Add Grid Set Window") : StringTranslator.T("Cancel", "Add Grid Set Window");
        
        private void OnResultPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // ImageSymbol is the only result property that re-raises IsOKEnabled here.
            if (e.PropertyName == nameof(Result.ImageSymbol))
            {
                NotifyOfPropertyChange(nameof(IsOKEnabled));
            }
        }

        /// <summary>When a licence changes.</summary>
        private void OnLicenceChanged(object sender, ValueEventArgs<string> productIdentifier)
        {
            // Ignores licence changes for other products, and any change that arrives while no
            // payment is pending.
            if (productIdentifier.Value != null && productIdentifier.Value == Result.GridSetLicence?.ProductIdentifier && IsProcessingPayment)
            {
                _licenceManager.RefreshPlugInSet();
                NotifyOfPropertyChange(nameof(OkText));
                IsProcessingPayment = false;
                // Resubmits automatically only if nothing is downloaded yet, no purchase item
                // remains, and the form is not already submitting. Under these conditions OnSubmit
                // goes straight to the download branch.
                if (DownloadedGridSet == null && GetPurchaseProductItem() == null && !Form.IsSubmitting)
                {
                    SubmitCommand.Execute(null);
                }
            }
        }

        protected override async Task OnSubmit(CancellationToken cancellationToken)
        {
            // Submission only acts inside an add-grid-set window, whose Explorer does the import
            // and which can be asked to close.
            if (!(Window is AddGridSetWindowViewModelBase addGridSetWindow)) return;

            if (DownloadedGridSet != null)
            {
                // The window closes only if a current grid set exists after this call; otherwise
                // it stays open.
                await GridSetItemViewModel.SetCurrentGridSetAsync(DownloadedGridSet.Model, false, true);
                if (GridApp.CurrentGridSet != null)
                {
                    await addGridSetWindow.RequestCloseWindow();
                }
            }
            else
            {
                var productItem = GetPurchaseProductItem();
                if (productItem != null)
                {
                    // The flag is set before the purchase starts, so CanSubmit blocks a second
                    // submit while the purchase runs.
                    IsProcessingPayment = true;
                    productItem.StartPurchase();
                }
                else
                {
                    await Form.SubmitAsync(FormSubmitProgressStyle.Status, async () =>
                    {
                        Form.SetStatusSubmitting(StringTranslator.T("Downloading...", "Add Grid Set Window"));
                        // The trimmed name is stored on Result before the import, which receives
                        // Result itself.
                        Result.NewName = TrimNewName();
                        var downloaded = await addGridSetWindow.Explorer.DoImportAsync(Result);
                        DownloadedGridSet = downloaded;

                        // A null import result counts as failure on every platform. On other
                        // platforms a successful import shows no message, and the OK button
                        // switches to Open instead.
                        if (PlatformUtility.PlatformType == PlatformType.Linux || DownloadedGridSet == null)
                        {
                            var resultMessage = DownloadedGridSet != null ? 
                                string.Format(StringTranslator.T("'{0}' was added to Grid Explorer.", "Add Grid Set Window"), Result.Caption) :
                                string.Format(StringTranslator.T("Failed to add '{0}' to Grid Explorer.", "Add Grid Set Window"), Result.Caption);
                            Form.SetStatusSubmissionResponse(DownloadedGridSet != null ? FormSubmissionResponseSeverity.Success : FormSubmissionResponseSeverity.Error, resultMessage);
                        }
                    });
                }
            }
        }
    }
}
