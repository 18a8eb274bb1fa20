/*
 * Drives a browser tab where the user reviews a local grid set and shares it to the online grids
 * service, or updates a copy already shared. The constructor wires up the buttons view model and
 * then loads categories in the background; `Categories` stays null until that load finishes. For a
 * grid set not yet shared, the load also adds system categories extracted from the local grid set,
 * and that work is cached in a single task. Submitting goes through `OnBeforeSubmit`, then
 * `OnSubmit`, which saves description edits, packages the grid set (0–20% progress), checks its
 * size and uploads it (20–100%). Closing the tab saves or prompts depending on whether the set is
 * already shared.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.IO;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.Services;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Framework.Translation;
using SyreVan.Grids.Grid3.Framework.Synchronisation;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels.Accounts;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Em;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Grids.Storage.Synchronisation;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.SharedGridSets.ViewModels
{
    public class SharedGridSetDetailsTabViewModel : FormBrowserTabViewModelBase
    {
        /// <summary>
        /// Owns the delete and other extra actions; its `GridSetExists` controls `IsOKVisible`, and
        /// its `IsDeleting` lets the tab close without any prompt.
        /// </summary>
        private readonly SharedGridSetDetailsButtonsViewModel _additionalButtons;
        private readonly SharedGridSetsTabViewModel _parent;
        private readonly OnlineGridsClient _onlineGridsClient;
        /// <summary>
        /// First three characters of the UI locale name, so "en-GB" gives "en-"; used as the key
        /// for category cache lookups. `Substring` throws if the locale name is shorter than three
        /// characters.
        /// </summary>
        public readonly string _languageCode;
        private SharedGridSetResultViewModel _sharedGridSetResult;
        private OnlineCategoryCollectionViewModel _categories;
        private string _gridSetDescription;
        private bool _isTermsAccepted;
        private RelayCommand _editCategoriesCommand;
        private RelayCommand _editAccessCategoriesCommand;
        /// <summary>
        /// Started on the first call to `GetSystemCategories`, and reused by every later call so
        /// the local grid set is only scanned once per tab.
        /// </summary>
        private Task<List<GridSetCategoryResultViewModelBase>> _getSystemCategoriesTask;

        #region Constructor and cleanup

        public SharedGridSetDetailsTabViewModel(BrowserWindowViewModelBase parentWindow,
                                                SharedGridSetResultViewModel sharedGridSetResult,
                                                SharedGridSetsTabViewModel parent,
                                                GridExplorerViewModelBase explorerViewModel,
                                                OnlineGridsClient onlineGridsClient) :
            base(parentWindow)
        {
            _additionalButtons = new SharedGridSetDetailsButtonsViewModel(this, sharedGridSetResult, explorerViewModel, onlineGridsClient);
            // Registered with both add and remove delegates so the base class can detach the
            // handler from the buttons view model.
            AddDisposableEventHandler(h => _additionalButtons.PropertyChanged += h, h => _additionalButtons.PropertyChanged -= h, OnAdditionalButtonsPropertyChanged);

            _languageCode = ServiceContainer.GlobalInstance.GetService<ITranslationService>().GetUiLocale(false).Name.Substring(0, 3);

            _sharedGridSetResult = sharedGridSetResult;
            _onlineGridsClient = onlineGridsClient;

            _parent = parent;

            // Determinate style matches `OnSubmit`, which sets `SubmitProgress` as a 0–100 value.
            Form.SubmitProgressStyle = FormSubmitProgressStyle.Determinate;

            // The editable copy of the description; `HasChanged` and the save methods compare it
            // against the result's own `Description`.
            GridSetDescription = sharedGridSetResult.Description;

            // Returns straight away and leaves `Categories` null until the background task sets
            // it.
            UpdateCategories();
        }
        #endregion

        #region OnlineGridsTabViewModelBase Overrides
        /// <summary>
        /// Gets additional buttons to show at the button of the window
        /// </summary>
        public override ViewModelBase AdditionalButtons
        {
            get { return _additionalButtons; }
        }

        public SharedGridSetDetailsButtonsViewModel TypedAdditionalButtons
        {
            get
            {
                return _additionalButtons;
            }
        }

        public SharedGridSetResultViewModel SharedResult
        {
            get { return _sharedGridSetResult; }
        }
        #endregion

        #region FormBrowserTabViewModelBase Overrides

        public override string Name
        {
            get { return _sharedGridSetResult.Caption; }
        }

        public override string OkText
        {
            // The label follows `AlreadyShared`, and `NotifyOfAllPropertiesChanged` after an
            // update re-reads it.
            get { return _sharedGridSetResult.AlreadyShared ? StringTranslator.T("Update", "Shared Grid Sets Window") : StringTranslator.T("Share", "Shared Grid Sets Window"); }
        }

        public override bool IsOKVisible
        {
            get { return _additionalButtons.GridSetExists; }
        }

        #endregion

        /// <summary>
        /// The checks run in order. A delete in progress closes at once, and an active upload asks
        /// whether to cancel it. An unshared set writes any description edit to the local grid set
        /// and closes without asking. A shared set prompts only when `HasChanged` is true.
        /// </summary>
        public override async Task<bool> RequestCloseWindow()
        {
            if (_additionalButtons.IsDeleting)
                return true;

            if (Form.IsSubmitting)
                return await OnlineGridSetsWindowViewModelBase.AskIfUserWantsToCancelCurrentUploadAsync(CancelSubmit);

            if (!_sharedGridSetResult.AlreadyShared)
            {
                if (_sharedGridSetResult.Description != GridSetDescription)
                {
                    SaveChangesToGridSetDescription();
                }

                return true;
            }

            return !HasChanged || await CanCloseDespiteUnsavedChanges(null);
        }
        #region Properties

        [DependsOn(nameof(GridSetDescription), nameof(Categories))]
        public bool HasChanged
        {
            // Category edits count only after `Categories` has loaded, because
            // `HaveCategoriesChanged` returns false while it is null.
            get { return _sharedGridSetResult.Description != GridSetDescription || HaveCategoriesChanged(); }
        }

        [DependsOn(nameof(Categories))]
        public bool LoadingCategories
        {
            // True from the start of each `UpdateCategories` call until its background task
            // assigns the new collection.
            get { return Categories == null; }
        }

        #region Form


        [DependsOn(nameof(IsTermsAccepted))]
        public override bool CanSubmit
        {
            // Submitting depends only on the terms checkbox; the description and categories are
            // not validated here.
            get { return IsTermsAccepted; }
        }


        #endregion

        #region Category fields

        public OnlineCategoryCollectionViewModel Categories
        {
            get { return _categories; }
            set
            {
                _categories = value;
                NotifyOfPropertyChange(nameof(Categories));
            }
        }


        #endregion

        #region Description Fields

        public string GridSetDescription
        {
            get { return _gridSetDescription; }
            set
            {
                _gridSetDescription = value;
                NotifyOfPropertyChange(nameof(GridSetDescription));
            }
        }
        #endregion

        #region Terms

        public bool IsTermsAccepted
        {
            get { return _isTermsAccepted; }
            set
            {
                _isTermsAccepted = value;
                NotifyOfPropertyChange(nameof(IsTermsAccepted));
            }
        }

        public IEnumerable<MarkdownText> TermsOfUse
        {
            get
            {
                // Uses the full locale name, unlike the three-character `_languageCode` used for
                // categories.
                var hyperlink = LorladexCreateAccountFieldsViewModel.CreateTermsLink(ServiceContainer.GlobalInstance.GetService<ITranslationService>().GetUiLocale(false).Name, _parent);
                return MarkdownText.Format(StringTranslator.T("I confirm that this grid set complies with the {0}.", "User Window"), hyperlink);
            }
        }

        #endregion


        #endregion

        #region Event Handlers

        private void OnAdditionalButtonsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raises only for `GridSetExists`, because that is the only button property this
            // tab's bindings read.
            if (e.PropertyName == nameof(SharedGridSetDetailsButtonsViewModel.GridSetExists))
            {
                NotifyOfPropertyChange(nameof(IsOKVisible));
            }
        }


        #endregion

        #region Commands

        public RelayCommand EditCategoriesCommand
        {
            get
            {
                // Created lazily on first access and then cached, so bindings always get the same
                // command instance.
                return _editCategoriesCommand ?? (_editCategoriesCommand = new RelayCommand(() => EditCategories(CategoryType.USER_CREATED)));
            }
        }

        public RelayCommand EditAccessCategoriesCommand
        {
            get
            {
                return _editAccessCategoriesCommand ?? (_editAccessCategoriesCommand = new RelayCommand(() => EditCategories(CategoryType.ACCESS_NEEDS)));
            }
        }

        /// <summary>
        /// `UpdateCategories` is passed to the editing tab as a callback so it can trigger a reload
        /// of this tab's categories. Being `async void`, exceptions here cannot be awaited by the
        /// command.
        /// </summary>
        private async void EditCategories(CategoryType categoryType)
        {
            await ServiceContainer.GlobalInstance.GetService<IWindowManager>().ShowSharedGridSetCategoriesWindow(this, w => new EditSharedGridSetCategoriesTabViewModel(_sharedGridSetResult, w, categoryType, false, UpdateCategories));
        }


        #endregion

        #region Misc methods

        /// <summary>
        /// Blocks the calling thread on the cached task's `Result`; it is called from the
        /// background task in `UpdateCategories`, not from the UI thread.
        /// </summary>
        private List<GridSetCategoryResultViewModelBase> GetSystemCategories()
        {
            if (_getSystemCategoriesTask == null)
            {
                _getSystemCategoriesTask = Task.Run(() =>
                {
                    var syscats = new List<GridSetCategoryResultViewModelBase>();

                    // Opens the local grid set whose name matches the shared result's caption. The
                    // online categories for the language are loaded inside this block so
                    // `ExtractCategories` can match against them.
                    using (var gridset = GridApp.UserGridSets.OpenGridSet(GridApp.UserGridSets.GetGridSet(_sharedGridSetResult.Caption)))
                    {
                        var bundleCategories = OnlineGridsCategoryCache.GetCategories(_onlineGridsClient, _languageCode).Select(c => new OnlineGridsCategoryResultViewModel(c, _onlineGridsClient)).ToList();

                        // The author entry goes first, and `ExtractCategories` then appends what
                        // it finds in the grid set.
                        syscats.Add(_sharedGridSetResult.Author);
                        SharedGridSetCategoryUtility.ExtractCategories(gridset, bundleCategories, syscats);
                    }

                    return syscats;
                });
            }

            return _getSystemCategoriesTask.Result;
        }

        private void UpdateCategories()
        {
            // Clearing first makes `LoadingCategories` true and stops `HaveCategoriesChanged` from
            // comparing against a stale collection.
            Categories = null;

            Task.Run(() =>
            {
                // Already shared sets keep only their existing categories; only first-time shares
                // pull categories from the local grid set.
                var uploadCategories = _sharedGridSetResult.AlreadyShared ? Enumerable.Empty<GridSetCategoryResultViewModelBase>() : GetSystemCategories();
                // Drops entries whose `FullName` is null, empty or exactly "grid3".
                var combinedCategories = _sharedGridSetResult.Categories.Concat(uploadCategories)
                                                             .Where(c => !string.IsNullOrEmpty(c.FullName) && c.FullName != "grid3");

                // The language entry is appended after filtering, so it is never removed by the
                // filter above. The setter raises `PropertyChanged` from this background thread.
                Categories = new OnlineCategoryCollectionViewModel
                (
                    combinedCategories.Concat(new[] { new LanguageCategoryResultViewModel(_sharedGridSetResult.Language) })
                );
            });
        }

        protected override async Task<bool> OnBeforeSubmit()
        {
            // Only a first share is confirmed, with No as the default; any answer other than Yes
            // cancels the submit.
            if (!_sharedGridSetResult.AlreadyShared && await MessageBoxUtility.ShowAsync(String.Format(StringTranslator.T("Sharing this grid set will make it available to anyone who uses {0}.  Do you wish to continue?", "Shared Grid Sets Window"), PlatformUtility.AppName), StringTranslator.T("Share", "Shared Grid Sets Window"), PlatformMessageBoxButton.YesNo, PlatformMessageBoxResult.No) != PlatformMessageBoxResult.Yes)
                return false;

            return true;
        }


        private void SaveChangesToGridSetDescription()
        {
            var gridset = GridApp.UserGridSets.GetGridSet(_sharedGridSetResult.Caption);
            SaveChangesToGridSetDescription(gridset);
        }

        /// <summary>
        /// Does nothing when the description is unchanged. Otherwise it edits a temporary copy
        /// opened by the item's `Name`, saves it through a grid set view model, and then copies the
        /// text into the result. That makes later `HasChanged` checks compare equal.
        /// </summary>
        private void SaveChangesToGridSetDescription(GridSetItem fileName)
        {
            if (GridSetDescription != _sharedGridSetResult.Description)
            {
                using (var gridset = GridSetPersister.OpenTemporaryCopy(fileName.Name))
                using (var gsvm = new GridSetViewModel(gridset))
                {
                    gridset.Settings.Description = GridSetDescription;
                    GridSetPersister.SaveGridSet(gsvm);
                    _sharedGridSetResult.Description = GridSetDescription;
                }
            }
        }
        protected override async Task OnSubmit(CancellationToken cancellationToken)
        {
            // The whole submit runs on a thread-pool thread, so the size dialog and progress
            // updates are raised from there.
            await Task.Run(async () =>
            {
                try
                {
                    var gridset = GridApp.UserGridSets.GetGridSet(_sharedGridSetResult.Caption);
                    SaveChangesToGridSetDescription(gridset);

                    // Packaging progress is scaled into the first fifth of the bar, so a packaging
                    // value of 50 shows as 10.
                    using (var gridsetStream = GridSetWithThumbnails.Create(gridset, p => Form.SubmitProgress = (int)(p * 0.2), cancellationToken))
                    using (var gridsetContents = gridsetStream.OpenAsStream())
                    {
                        if (gridsetContents.Length > 157286400) // 150Mb
                            throw new Grid3Exception(Grid3ErrorCode.File_tooLargeToUploadToOnlineCms);

                        if (gridsetContents.Length > 31457280) // 30Mb
                        {
                            // Answering No returns without uploading and without raising an error,
                            // so the submit ends quietly.
                            if (await MessageBoxUtility.ShowAsync(StringTranslator.T("This grid set is larger than 30Mb. Depending on your internet connection, it may take a long time to share. Do you wish to continue?", "Shared Grid Sets Window"),
                                StringTranslator.T("Share Grid Set", "Shared Grid Sets Window"),
                                PlatformMessageBoxButton.YesNo,
                                PlatformMessageBoxResult.No) == PlatformMessageBoxResult.No)

                                return;

                        }

                        // Sends only non-system online categories whose `Slug` equals a `FullName`
                        // in the current collection. Entries with no matching slug, such as the
                        // author or language, are not sent.
                        var categories = OnlineGridsCategoryCache.GetCategories(_onlineGridsClient, _languageCode, cancellationToken).Where(c => !c.IsSystemCategory).Where(c => Categories.Collection.Select(cat => cat.FullName).Contains(c.Slug)).ToList();
                        // Upload progress fills the remaining 80%: 0 shows as 20, 50 as 60 and 100
                        // as 100.
                        var uploadProgress = new Progress<int>(p => Form.SubmitProgress = 20 + (int)(p * 0.8));
                        var client = OnlineGridsService.CreateClient(GridApp.User);
                        var gridBundle = await client.UploadGridBundleAsync(_sharedGridSetResult.GridBundle, gridset, gridsetContents, GridSetDescription, categories, cancellationToken, uploadProgress);
                        // Orders the returned bundle's categories against the full cached category
                        // list, system categories included.
                        gridBundle.AssignCategoryOrder(OnlineGridsCategoryCache.GetCategories(_onlineGridsClient, _languageCode, cancellationToken));

                        if (!_sharedGridSetResult.AlreadyShared)
                        {
                            // A first share leaves this tab and goes back to the root page.
                            GoToRoot(true);

                        }
                        else
                        {
                            // An update swaps in a result built from the returned bundle and keeps
                            // the old image symbol. `NotifyOfAllPropertiesChanged` then makes
                            // `Name`, `OkText` and `HasChanged` re-read the new result.
                            _sharedGridSetResult = new SharedGridSetResultViewModel(gridBundle, _onlineGridsClient, null, true) { ImageSymbol = _sharedGridSetResult.ImageSymbol };
                            NotifyOfAllPropertiesChanged();
                        }
                    }
                }
                catch (Exception e)
                {
                    // Authentication failures are handled by the base helper; any other exception
                    // is rethrown to the form's submit handling.
                    if (!HandleOnlineGridsAuthenticationError(e))
                        throw;
                }

            });
        }

        private bool HaveCategoriesChanged()
        {
            if (Categories == null)
                return false;

            // The baseline is the bundle's non-system categories, or an empty list when the result
            // has no bundle.
            var initialCategories = (_sharedGridSetResult.GridBundle == null ? Enumerable.Empty<OnlineGridsGridBundleCategory>() : _sharedGridSetResult.GridBundle.Categories.Where(c => !c.IsSystemCategory)).ToList();
            var currentCategories = Categories.Collection.Where(c => !c.IsSystemCategory).ToList();

            // The count check applies only to shared sets. With a baseline of {a,b} and a current
            // set of {a,b,c}, a shared set reports a change, while an unshared one falls through
            // to the loop below.
            if (_sharedGridSetResult.AlreadyShared && initialCategories.Count() != currentCategories.Count())
                return true;

            // Reports a change when any baseline slug has no current category with that
            // `FullName`, so removals are caught even when the counts match.
            foreach (var category in initialCategories)
            {
                var currentCategory = currentCategories.FirstOrDefault(c => c.FullName == category.Slug);

                if (currentCategory == null)
                    return true;
            }


            return false;
        }
        #endregion
    }
}
