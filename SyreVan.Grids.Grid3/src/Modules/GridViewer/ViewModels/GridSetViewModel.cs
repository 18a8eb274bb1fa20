/*
 * Presents a stored grid set to the viewer: its names, settings, documentation links, grid view
 * models, cell styles and the text processor used for prediction. The constructor builds the
 * appearance view model and the grid and style collections and registers them for disposal with
 * this object. It then subscribes to user settings changes and runs that handler once, so the text
 * processor starts out configured. Renaming is staged: DisplayName holds a pending name until
 * DoRename commits it to storage or UndoRename drops it. Learned predictions are saved on user
 * settings changes and on disposal, but only for grid sets that are not editable.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Text.TextProcessing;
using SyreVan.Symbols;
using System;
using System.Linq;
using SyreVan.Grids.Grid3.Framework.Locales;
using System.Globalization;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
    using GridSetSettings = SyreVan.Grids.Storage.Grid3.GridSetSettings.GridSetSettings;
    public class GridSetViewModel : ViewModelBase, IGridSetViewModel
    {
        /// <summary>
        /// When true, learned predictions are never saved.
        /// </summary>
        private readonly bool _isEditable;

        public GridViewer GridViewer { get; set; }

        public bool IsConflictingCopy { get; set; }

        public TextProcessor TextProcessor { get; }

        public GridSet StorageGridSet { get; }

        public string Name => StorageGridSet.Name;

        /// <summary>
        /// The pending rename; null means none is staged.
        /// </summary>
        private string _renamedGridSetName;

        public string DisplayName
        {
            get {
                return _renamedGridSetName ?? StorageGridSet.DisplayName;
            }
            set
            {
                // Setting the stored name back clears the pending rename, so HasBeenRenamed
                // becomes false again.
                _renamedGridSetName = (value != StorageGridSet.DisplayName) ? value : null;
                NotifyOfPropertyChange();
            }
        }

        public bool HasBeenRenamed => _renamedGridSetName != null;

        public void UndoRename()
        {
            _renamedGridSetName = null;
            NotifyOfPropertyChange("DisplayName");
        }

        public bool DoRename()
        {
            // The pending name is cleared whether or not GridSetItemViewModel.Rename accepts it; a
            // null result leaves the stored name unchanged and returns false.
            var proposedName = GridSetItemViewModel.Rename(new GridSetItem(StorageGridSet.Name), _renamedGridSetName);
            _renamedGridSetName = null;
            if (proposedName == null)
                return false;
            StorageGridSet.Name = proposedName;
            return true;
        }

        public GridImage ThumbnailFileData
        {
            get { return StorageGridSet.Settings.Thumbnail; }
            set
            {
                StorageGridSet.Settings.Thumbnail = value;
                NotifyOfPropertyChange();
            }
        }

        #region GridGuide

        [ToBeDeletedOnFeatureCompletion(FeatureFlags.GridGuide)]
        [DependsOn("DocumentationUrl")]
        public bool HasDocumentationUrl => !string.IsNullOrEmpty(DocumentationUrl);

        [ToBeDeletedOnFeatureCompletion(FeatureFlags.GridGuide)]
        public string DocumentationUrl
        {
            get { return Settings.DocumentationUrl; }
            set
            {
                Settings.DocumentationUrl = value;
                NotifyOfPropertyChange("DocumentationUrl");
            }
        }

        [ToBeDeletedOnFeatureCompletion(FeatureFlags.GridGuide)]
        public string FullDocumentationUrl
        {
            get {
                if (string.IsNullOrEmpty(DocumentationUrl))
                {
                    return string.Empty;
                }
                return DocumentationUrl.StartsWith("http://") || DocumentationUrl.StartsWith("https://")
                    ? DocumentationUrl : $"http://{DocumentationUrl}";
            }
        }

        #endregion

        private GridViewModelCollection _grids;
        public GridViewModelCollection Grids
        {
            get { return _grids; }
        }

        [DependsOn("DocumentationSlug")]
        public bool HasDocumentationSlug => !string.IsNullOrEmpty(DocumentationSlug);

        public string DocumentationSlug
        {
            get { return Settings.DocumentationSlug; }
            set
            {
                Settings.DocumentationSlug = value;
                NotifyOfPropertyChange("DocumentationSlug");
            }
        }

        public string HomeGridName
        {
            // The value is read back through the grid set rather than from Settings.StartGrid, so
            // what is returned may differ from what was just assigned.
            get { return StorageGridSet.GetHomeGridOrDefault(); }
            set
            {
                Settings.StartGrid = value;
                NotifyOfPropertyChange("HomeGridName");
            }
        }

        public string KeyboardGridName
        {
            // Likewise read through the grid set, while the setter writes Settings.KeyboardGrid.
            get { return StorageGridSet.GetKeyboardGrid(); }
            set
            {
                Settings.KeyboardGrid = value;
                NotifyOfPropertyChange("KeyboardGridName");
            }
        }

        public WritingAreaActivation WritingAreaActivation
        {
            get { return Settings.WritingAreaActivation; }
            set
            {
                Settings.WritingAreaActivation = value;
                NotifyOfPropertyChange("WritingAreaActivation");

                // After the setting is stored, the new value is pushed to each writing area cell
                // in the grid currently shown, if there is one; cells in other grids are not told
                // here.
                if (GridViewer?.Grid != null)
                {
                    var cellContentViewModels =
                        from cell in GridViewer.Grid.Cells
                        select cell.Content;
                    var writingAreaViewModels = cellContentViewModels.OfType<WorkspaceCellContentViewModel>();
                    foreach (var workspaceCell in writingAreaViewModels)
                    {
                        workspaceCell.OnWritingAreaActivationChanged(value);
                    }
                }
            }
        }

        /// <summary>
        /// Comes from the global user settings rather than from the grid set; OnUserSettingsChanged
        /// raises its notification.
        /// </summary>
        public SkinTone SkinTone => GridApp.User.Settings.SymbolSettings.SkinTone;

        public GridSetAppearanceViewModel AppearanceSettings { get; }
        
        public GridSetStyleViewModelCollection GridSetStyles { get; }

        public GridSetSettings Settings => StorageGridSet.Settings;

        public CultureInfo CultureInfo => LocaleNotFoundException.GetSafeCultureInfo(Settings.Language);
        public ILocale Locale => GridApp.Locales[Settings.Language];


        public GridSetViewModel(GridSet storageGridSet,
            Func<GridSetViewModel, GridContainer, IPlugInManager, GridViewModel> createGridViewModelCallback = null,
            bool isEditable = false)
        {
            if (createGridViewModelCallback == null)
            {
                // Without a callback, each grid view model is built as CreateGridViewModel below
                // does.
                createGridViewModelCallback = CreateGridViewModel;
            }

            _isEditable = isEditable;

            StorageGridSet = storageGridSet;
            AppearanceSettings = AddDisposable(new GridSetAppearanceViewModel(storageGridSet.Settings.Appearance));
            // The plug-in manager is read when each grid view model is created, not now, so a
            // GridViewer assigned later is used; with no viewer the factory receives null.
            _grids = AddDisposable(new GridViewModelCollection(storageGridSet, gc => createGridViewModelCallback(this, gc, GridViewer?.PlugInManager)));
            GridSetStyles = AddDisposable(new GridSetStyleViewModelCollection(storageGridSet.CellStyles.Styles));
            TextProcessor = new TextProcessor();
            // Subscribed with matching add and remove actions, which ties the handler to this view
            // model's lifetime.
            AddDisposableEventHandler(h => GridApp.User.UserSettingsChanged += h, h => GridApp.User.UserSettingsChanged -= h, OnUserSettingsChanged);
            // Running the handler once configures the text processor before its first use; the
            // save step inside it is skipped if the processor has no predictor.
            OnUserSettingsChanged(this, EventArgs.Empty);
        }

        private void OnUserSettingsChanged(object sender, EventArgs e)
        {
            // Saving comes first, so what the current predictor has learned is written before the
            // processor is reconfigured.
            SaveLearnedPredictions();
            TextUtility.ConfigureTextProcessor(TextProcessor, StorageGridSet, GridApp.Locales, !_isEditable);
            NotifyOfPropertyChange("SkinTone");
        }

        protected override void OnDispose()
        {
            // The save is skipped here when the application is exiting.
            if (!GridApp.IsExiting)
                SaveLearnedPredictions();

            base.OnDispose();
        }

        internal void SaveLearnedPredictions()
        {
            // Editable grid sets never save predictions.
            if (!_isEditable && TextProcessor.Predictor != null)
                TextProcessor.Predictor.Save();
        }

        private static GridViewModel CreateGridViewModel(
            GridSetViewModel gridSet, GridContainer gridContainer, IPlugInManager plugInManager)
        {
            return new GridViewModel(gridSet, gridContainer, plugInManager, false, null, true);
        }
    }
}
