/*
 * View model for the menu bar shown above a grid while it is being viewed, not edited. It takes
 * its colors from the current grid's solid background and offers commands, each created on first
 * use, for editing, jumping home or back, printing, word list editing, find-word and settings. It
 * refreshes colors and the home/back enabled states when the grid or the grid set's home grid name
 * changes. Most commands first stop any running find-word navigation and clear its selection.
 * Settings and word list edits work through a GridEditingContext, and the grid set is saved only
 * when that context reports unsaved changes.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.Annotations;
using SyreVan.Common;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.UI;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Framework.Services;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Modules.CommandEditor;
using SyreVan.Grids.Grid3.Modules.Cortana;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridGuide.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridSetSettings.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.WindowContents.LaunchpadScreen.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.FindWord;
using SyreVan.Grids.Grid3.Modules.Windows.FindWord.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.WordList.ViewModels;
using SyreVan.Grids.Input;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Common.GridLayout;
using SyreVan.Grids.Storage.Grid3.Common.Properties;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Grids.Storage.PlugIns.UriIo;
using SyreVan.Services;
using SyreVan.Shared;
using SyreVan.Threading;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels {
    public sealed class GridViewerMenuViewModel : MenuViewModel {
        private readonly GridWindowViewModelBase _parent;
        private readonly GridViewer _gridViewer;
        /// <summary>
        /// Raised after the settings window closes and any resulting save has finished.
        /// </summary>
        public event EventHandler OnSettingsChanged;

        /// <summary>
        /// Command fields are filled by their property getters on first access, so every binding
        /// gets the same instance.
        /// </summary>
        private ICommand _editGridCommand;
        private RelayCommand _jumpHomeCommand;
        private RelayCommand _jumpBackCommand;
        [ToBeDeletedOnFeatureCompletion(FeatureFlags.GridGuide)] private ICommand _viewDocumentationCommand;
        private ICommand _printCommand;
        private ICommand _editWordListCommand;
        private ICommand _toggleMenuBarCommand;
        private ICommand _showFindWordWindowCommand;
        private SettingsRibbonGroupBoxViewModel _settingsRibbonGroup;

        public GridViewerMenuViewModel(GridWindowViewModelBase parent, GridViewer gridViewer,
            ScreenPointRenderer screenPointRenderer, Func<InputManager> getInputManager)
            : base(screenPointRenderer, getInputManager) {
            _parent = parent;
            _gridViewer = gridViewer;
            // The handler is given with both add and remove delegates so the base class can detach
            // it later.
            AddDisposableEventHandler<EventHandler<GridChangedEventArgs>>(h => _gridViewer.GridChanged += h,
                h => _gridViewer.GridChanged -= h,
                OnGridChanged);
            // The grid set is captured once here, so the HomeGridName watch stays on the grid set
            // present at construction.
            var gridSet = _gridViewer.GridSet;
            AddPropertyChangedEventHandler(() => gridSet.HomeGridName, OnGridChanged);
        }

        /// <summary>
        /// Falls back to MenuBarBackground when there is no grid or its background is not a solid
        /// color.
        /// </summary>
        public override Color Background =>
            ((_gridViewer.Grid?.Background as SolidColorGridBackground)?.Color) ??
            MenuBarBackground;

        /// <summary>
        /// True only when the base menu is open and the viewer is in computer control mode; setting
        /// it has no effect outside that mode.
        /// </summary>
        [DependsOn(nameof(IsMenuOpen))]
        public bool IsComputerControlMenuOpen {
            get => base.IsMenuOpen && _gridViewer.IsComputerControl;
            set {
                if (_gridViewer.IsComputerControl) IsMenuOpen = value;
            }
        }

        /// <summary>
        /// Hides the open state in computer control mode, so for any base state at most one of
        /// IsMenuOpen and IsComputerControlMenuOpen reports open; the setter always writes the base
        /// value.
        /// </summary>
        public override bool IsMenuOpen {
            get => base.IsMenuOpen && !_gridViewer.IsComputerControl;
            set => base.IsMenuOpen = value;
        }

        /// <summary>
        /// White on a dark solid background, black on a bright one, and the base color for any
        /// other background.
        /// </summary>
        [DependsOn(nameof(Background))]
        public override Color Foreground {
            get {
                if (_gridViewer.Grid?.Background is SolidColorGridBackground colorBackground) {
                    if (!IsColorBright(colorBackground.Color)) return Colors.White;

                    return Colors.Black;
                }

                return base.Foreground;
            }
        }

        /// <summary>
        /// Unlike Foreground, a bright solid background keeps the base text color; only a dark one
        /// forces white.
        /// </summary>
        [DependsOn(nameof(Background))]
        public override Color TextColor {
            get {
                if (_gridViewer.Grid?.Background is SolidColorGridBackground solidColorBackground) {
                    if (!IsColorBright(solidColorBackground.Color)) return Colors.White;
                    return base.TextColor;
                }

                return base.TextColor;
            }
        }

        /// <summary>
        /// Weighted channel average using integer division, e.g. R=255,G=0,B=0 gives 510/6 = 85,
        /// dark; R=255,G=255,B=0 gives 1275/6 = 212, bright.
        /// </summary>
        private static bool IsColorBright(Color color) {
            return (2 * color.R + 3 * color.G + color.B) / 6 >= 128;
        }

        public ICommand EditGridCommand {
            // A read-only storage grid set blocks editing with a message; otherwise the parent
            // switches to the editor view.
            get => _editGridCommand ?? (_editGridCommand = new RelayCommand(async p => {
                CancelFindWordToken();

                if (_gridViewer.GridSet.StorageGridSet.IsReadOnly) {
                    await MessageBoxUtility.ShowAsync(StringTranslator.T(
                        "This grid set has been modified on another computer, and can't be edited until the new version has been applied. To apply the new version, please close this grid set.",
                        "Grid Viewer"));
                    return;
                }

                await _parent.SetActiveViewTypeAsync(ActiveViewType.Editor);
            }));
        }

        public string JumpHomeLabel => StringTranslator.T("Home grid", "Grid Viewer ToolTips");
        public RelayCommand JumpHomeCommand => _jumpHomeCommand ?? (_jumpHomeCommand = CreateJumpHomeCommand());
        public string JumpBackLabel => StringTranslator.T("Back", "Grid Viewer ToolTips");
        public RelayCommand JumpBackCommand => _jumpBackCommand ?? (_jumpBackCommand = CreateJumpBackCommand());

        /// <summary>
        /// IsEnabled is set only at creation; OnGridChanged keeps it current afterwards.
        /// </summary>
        private RelayCommand CreateJumpHomeCommand() {
            return new RelayCommand(p => {
                CancelFindWordToken();
                // Navigation runs by activating the same command definition a grid cell would use,
                // so it follows the normal command path.
                _gridViewer.ActivateCommands(new[]
                    {new Command(JumpHomeCommandDefinition.Instance)});
            }) {IsEnabled = GridApp.Navigation.CanJumpToTarget(SpecialJumpTarget.Home)};
        }

        private RelayCommand CreateJumpBackCommand() {
            return new RelayCommand(p => {
                CancelFindWordToken();
                _gridViewer.ActivateCommands(new[]
                    {new Command(JumpBackCommandDefinition.Instance)});
            }) {IsEnabled = GridApp.Navigation.CanJumpToTarget(SpecialJumpTarget.Back)};
        }

        [ToBeDeletedOnFeatureCompletion(FeatureFlags.GridGuide)]
        public ICommand ViewDocumentationCommand {
            // Opens the grid set's documentation URL through the IUrlOpener service.
            get => _viewDocumentationCommand ?? (_viewDocumentationCommand = new RelayCommand(param => {
                CancelFindWordToken();
                ServiceContainer.GlobalInstance.GetService<IUrlOpener>().OpenUrl(_gridViewer.GridSet
                    .FullDocumentationUrl);
            }));
        }

        public ICommand PrintCommand {
            get => _printCommand ?? (_printCommand = new RelayCommand(() => {
                CancelFindWordToken();
                // Input stays disabled until Print returns; with no input manager the token is
                // null and nothing is disabled.
                using var inputDisablingToken = GetInputManager()?.GetDisablingToken();
                _gridViewer.Print();
            }));
        }

        public string EditWordListLabel => StringTranslator.T("Edit word list", "Grid Viewer ToolTips");

        public ICommand EditWordListCommand {
            get => _editWordListCommand ?? (_editWordListCommand = new RelayCommand(async p => {
                CancelFindWordToken();
                // Reuses the editor's context when the parent shows an editor; otherwise builds
                // one targeting the current grid. With neither, the command does nothing.
                var activeView = _parent.ActiveView as GridEditorViewModelBase;
                GridEditingContext gridEditingContext = null;
                if (activeView != null) {
                    gridEditingContext = activeView.EditingContext;
                }
                else {
                    // Create a context for this new grid.
                    if (_gridViewer.Grid != null) {
                        gridEditingContext = new GridEditingContext();
                        gridEditingContext.Target = _gridViewer.Grid;
                    }
                }

                if (gridEditingContext != null) {
                    // Input is disabled only while the word list window is open.
                    using (GetInputManager()?.GetDisablingToken()) {
                        await WordListEditorTabViewModelBase.ShowBrowserWindowViewModel(_gridViewer.Grid?.Model.Grid.WordList,
                            _parent,
                            gridEditingContext);
                    }
                    // Only a context created here is finished off: a guid is generated, the
                    // WordList paginator refreshed, the set saved and the context disposed. An
                    // editor's own context is left to the editor.
                    if (activeView == null && _gridViewer.Grid != null) {
                        // Generate a guid for the new grid.
                        _gridViewer.Grid.Model.Grid.GenerateGuid();
                        // Refresh word list.
                        _gridViewer.Grid.AutoContentPaginators["WordList"].UpdateCells(true);
                        await SaveGridSetAsync(gridEditingContext);
                        // Clean up context. (Already saved.)
                        gridEditingContext.Dispose();
                    }
                }
            }));
        }

        public ICommand ToggleMenuBarCommand {
            get => _toggleMenuBarCommand ?? (_toggleMenuBarCommand = new RelayCommand(p => {
                // Only flips the flag; find-word state is not cancelled here.
                _gridViewer.IsMenuBarVisible = !_gridViewer.IsMenuBarVisible;
            }));
        }

        public ICommand ShowFindWordWindowCommand {
            get => _showFindWordWindowCommand ?? (_showFindWordWindowCommand = new RelayCommand(async () => {
                // Both disposables live until the window closes, then the input token is released
                // before the view model, in reverse declaration order.
                using var viewModel =
                    FindWordTabViewModel.CreateBrowserWindowViewModel(_gridViewer);
                using var _ = GetInputManager()?
                    .GetDisablingToken();
                await ServiceContainer.GlobalInstance.GetService<IWindowManager>().ShowSingleTabBrowserWindowAsync(
                    viewModel, _parent);
            }));
        }

        /// <summary>
        /// Forwards to the parent's grid guide command rather than creating one.
        /// </summary>
        public ICommand ToggleGridGuideVisibilityCommand => _parent.GridGuide.ToggleGridGuideVisibilityCommand;

        /// <summary>
        /// Takes object for e so it fits both the GridChanged event and the home grid name watch.
        /// Foreground and TextColor follow Background through their DependsOn attributes.
        /// </summary>
        private void OnGridChanged(object sender, object e) {
            NotifyOfPropertyChange(nameof(Background));
            // The enabled states are updated on the UI thread; reading the properties creates the
            // commands if they do not exist yet.
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() => {
                JumpHomeCommand.IsEnabled = GridApp.Navigation.CanJumpToTarget(SpecialJumpTarget.Home);
                JumpBackCommand.IsEnabled = GridApp.Navigation.CanJumpToTarget(SpecialJumpTarget.Back);
            });
        }

        /// <summary>
        /// Opens settings on the grid set info tab and runs its ViewReportCommand through the
        /// callback, all under the parent's disabled input.
        /// </summary>
        public async Task OpenGridSetAnalysis() {
            CancelFindWordToken();

            await _parent.DoWithDisabledInput(
                async () => {
                    await OpenUserSettings(typeof(GridSetInfoViewModel),
                        t => ((GridSetInfoViewModel) t).ViewReportCommand.Execute(null));
                });
        }

        private async Task OpenUserSettings(Type initialTab = null, Action<BrowserTabViewModelBase> callback = null) {
            CancelFindWordToken();

            // A missing grid is only logged; settings still open with a context that has no
            // target.
            if (_gridViewer.Grid == null) {
                Logger.Instance.Error("Opening settings from Grid Viewer, grid not found, some settings may be unavailable.");
            }
            // The window is awaited first, then the save, then the context is disposed;
            // OnSettingsChanged fires only after all three.
            using (var context = _gridViewer.Grid == null ? new GridEditingContext() : new GridEditingContext {Target = _gridViewer.Grid}) {

                await ServiceContainer.GlobalInstance.GetService<IWindowManager>()
                    .ShowSettingsWindow(_parent, initialTab, callback, context);

                await SaveGridSetAsync(context);
            }
            OnSettingsChanged?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Saves the whole grid set through the retrying persister, and only when the context has
        /// unsaved changes.
        /// </summary>
        private async Task SaveGridSetAsync(GridEditingContext context) {
            if (context.HasUnsavedChanges) {
                await GridSetPersister.TrySaveGridSetWithRetry(_gridViewer.GridSet);
            }
        }

        /// <summary>
        /// Registered with AddDisposable so it is disposed along with this view model; the callback
        /// ignores its first argument and passes only the tab type.
        /// </summary>
        public SettingsRibbonGroupBoxViewModel SettingsRibbonGroup {
            get {
                return _settingsRibbonGroup ?? (_settingsRibbonGroup = AddDisposable(new SettingsRibbonGroupBoxViewModel(_parent,
                    async (w, t) => { await OpenUserSettings(t); })));
            }
        }

        /// <summary>
        /// Cancels a running find-word search if one has a token source, and always clears the
        /// find-word selection.
        /// </summary>
        private void CancelFindWordToken()
        {
            if (FindWordCellNavigator.Instance.CancellationTokenSource != null)
            {
                FindWordCellNavigator.Instance.CancellationTokenSource.Cancel();
            }

            FindWordCellNavigator.Instance.ClearSelection();
        }
    }
}
