/*
 * Backs the action buttons on a shared grid set's details tab. They either download the shared set
 * into the user's local grid sets or withdraw it from online sharing. Each command is created
 * lazily and runs an async handler. The handler asks for confirmation first, then does its work
 * inside the owner tab's DoAsyncAction with an indeterminate progress style. After a download, a
 * change notification for GridSetExists lets the buttons that depend on it re-evaluate. A delete
 * removes the bundle through the online client and then navigates the owner back.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Storage.Synchronisation;
using SyreVan.Translation;
using System.Threading.Tasks;
using SyreVan.Grids.Storage;
using System.Threading;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Grid3.Modules.Windows.SharedGridSets.ViewModels
{
    public class SharedGridSetDetailsButtonsViewModel : AdditionalButtonsViewModelBase<SharedGridSetDetailsTabViewModel>
    {
        #region Fields

        /// <summary>
        /// The shared entry this tab shows. Its Caption is the key for finding a local grid set of
        /// the same name, and its AlreadyShared flag gates both the download and category-editing
        /// buttons.
        /// </summary>
        private SharedGridSetResultViewModel _sharedGridSet;
        private readonly GridExplorerViewModelBase _explorerViewModel;
        private readonly OnlineGridsClient _onlineGridsClient;

        #endregion Fields

        #region Commands

        private RelayCommand _downloadCommand;
        public RelayCommand DownloadCommand
        {
            get
            {
                if (_downloadCommand == null)
                {
                    // Built on first access and cached, so every binding gets the same command
                    // instance.
                    _downloadCommand = new RelayCommand(
                        async delegate (object o)
                        {
                            await DoDownload();
                        }
                    );
                }
                return _downloadCommand;
            }
        }

        private RelayCommand _deleteCommand;
        public RelayCommand DeleteCommand
        {
            get
            {
                if (_deleteCommand == null)
                {
                    _deleteCommand = new RelayCommand(
                        async delegate (object o)
                        {
                            await DoDelete();
                        }
                    );
                }
                return _deleteCommand;
            }
        }
        #endregion Commands

        #region Properties


        [DependsOn("GridSetExists")]
        public bool CanDownload
        {
            get
            {
                // Example: if the set is shared and no local set has its caption, this is true;
                // once a local copy exists, CanEditCategories becomes true instead.
                return _sharedGridSet.AlreadyShared && GridSetExists == false;
            }
        }

        [DependsOn("GridSetExists")]
        public bool CanEditCategories
        {
            get
            {
                return _sharedGridSet.AlreadyShared && GridSetExists;
            }
        }


        public bool GridSetExists
        {
            get
            {
                // The lookup is by caption and runs on every read, nothing is cached. Any local
                // set with the same name counts as existing.
                return GridApp.UserGridSets.GetGridSet(_sharedGridSet.Caption) != null;
            }
        }

        public bool AlreadyShared
        {
            get
            {
                return _sharedGridSet.AlreadyShared;
            }
        }

        public bool IsDeleting { get; private set; }

        #endregion Properties


        public SharedGridSetDetailsButtonsViewModel(SharedGridSetDetailsTabViewModel owner, SharedGridSetResultViewModel sharedGridSet, GridExplorerViewModelBase explorerViewModel, OnlineGridsClient onlineGridsClient)
            : base(owner)
        {
            _sharedGridSet = sharedGridSet;
            _explorerViewModel = explorerViewModel;
            _onlineGridsClient = onlineGridsClient;

        }

        private async Task DoDownload()
        {
            // Repeats the GridSetExists lookup. If a same-named local set exists, the user must
            // explicitly answer Yes to overwrite it; the dialog defaults to No.
            if (GridApp.UserGridSets.GetGridSet(_sharedGridSet.Caption) != null)
            {
                if (await MessageBoxUtility.ShowAsync(T("You already have a copy of this grid set. Are you sure you want to overwrite your existing grid set?", "Shared Grid Sets Window"), T("Overwrite Grid Set", "Shared Grid Sets Window"), PlatformMessageBoxButton.YesNo, PlatformMessageBoxResult.No) != PlatformMessageBoxResult.Yes)
                {
                    return;
                }
            }



            await Owner.DoAsyncAction(FormSubmitProgressStyle.Indeterminate, async () =>
            {
                // A separate view model is built from the same bundle. It carries over the image
                // symbol and uses the current caption as NewName, so the import targets that name.
                SharedGridSetResultViewModel arrivedModel = new SharedGridSetResultViewModel(_sharedGridSet.GridBundle, _onlineGridsClient, null, false);
                arrivedModel.ImageSymbol = _sharedGridSet.ImageSymbol;
                arrivedModel.NewName = _sharedGridSet.Caption;
                await _explorerViewModel.DoImportAsync(arrivedModel);
                // Raised after the import finishes so that CanDownload and CanEditCategories,
                // which declare DependsOn on this property, are refreshed.
                NotifyOfPropertyChange("GridSetExists");             
            });
        }

        private async Task DoDelete()
        {
            if (await MessageBoxUtility.ShowAsync(T("Are you sure you want to stop sharing this grid set?", "Shared Grid Sets Window"), T("Stop Sharing", "Shared Grid Sets Window"), PlatformMessageBoxButton.YesNo, PlatformMessageBoxResult.No) != PlatformMessageBoxResult.Yes)
            {
                return;
            }

            await Owner.DoAsyncAction(FormSubmitProgressStyle.Indeterminate, async () =>
            {
                try
                {
                    // Set inside the try so the finally block clears it whether the delete and
                    // navigation succeed or throw.
                    IsDeleting = true; 
                    Owner.Form.SetStatusSubmitting(T("Removing shared grid set...", "Grid Player Window"));
                    // Passes CancellationToken.None, so the request cannot be cancelled from here.
                    await _onlineGridsClient.DeleteGridBundleAsync(_sharedGridSet.GridBundle, CancellationToken.None);
                    Owner.Form.ResetStatus();
                    // Runs only if the delete call returns without throwing; the status line is
                    // reset just before it.
                    await Owner.GoBack();
                }
                finally
                {
                    IsDeleting = false;
                }
            });
        }
    }
}
