/*
 * Runs the grid set editor: it holds the grid being edited, tracks which of its cells are
 * selected, and sets the sidebar and ribbon tab state to match that selection. Cell events flow
 * into OnCellPropertyChanged, which drops the cached selection, recomputes the selection flags and
 * then calls OnSelectedCellsChanged to rebuild the sidebar and raise SelectedCellsChanged. Each
 * non-preview edit action is wrapped in a suppression token, taken in BeforeActionExecuted and
 * released in AfterActionExecuted, so selection updates are applied once after the action and are
 * followed by thumbnail invalidation. It also handles grid navigation, saving or discarding when
 * the editor closes, and prompts when a synchronised copy of the grid set changes or is deleted
 * elsewhere.
 */
#nullable enable

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Input;
using SyreVan.Grids.Grid3.Framework.Services;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.CommandEditor;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.Dialogs.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Sidebar;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Tabs;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Grammar;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Statistics.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.Commands;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Input;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.Synchronisation.Dropbox;
using SyreVan.Services;
using SyreVan.Text.TextProcessing.Grammar;
using SyreVan.Text.TextProcessing.Predictor;
using SyreVan.Threading;
using SyreVan.Translation;
using SyreVan.Graphics;
using Path = System.IO.Path;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels
{
    /// <summary>
    /// Abstract base; subclasses can override SaveChangesAutomatically and AfterActionExecuted.
    /// Objects registered through AddDisposable live as long as this view model, including the
    /// tabs, editing context and grid set. OnDispose also unhooks the cell handlers and releases
    /// the sidebar and the input disabling token.
    /// </summary>
    public abstract class GridEditorViewModelBase
        : ViewModelBase, IGridWindowContent
    {
        /// <summary>
        /// Holds every cell that HookupCellsCollectionChangedEvents has subscribed to, so
        /// RemoveCellsCollectionChangedEvents can unsubscribe exactly those cells even after they
        /// have left the grid's collection.
        /// </summary>
        private readonly List<EditableCellViewModel> _attachedEventHandlerCells = new List<EditableCellViewModel>();
        /// <summary>
        /// Filled once at the end of the constructor with one tab of each kind. The tab accessors
        /// use Single, so a second tab of the same type would make them throw.
        /// </summary>
        private readonly List<TabViewModel> _tabs = new List<TabViewModel>();

        private bool _areAuditoryPromptsVisible;
        private bool _areScanBlocksVisible;
        private bool _canChangeCellCaption;
        private ICommand _changeCellCaptionCommand;
        private IAsyncCommand _createCellCommand;
        private ICommand _followJumpCommand;
        private EditableGridViewModel _grid;
        private bool _hasSelectedCells;
        private bool _hasSelectedEditableCaptionAndImageCells;
        private bool _hasSelectedEditableCommandsCells;
        private bool _hasSelectedVisibilitiesCells;
        private bool _hasSingleSelectedCell;
        /// <summary>
        /// Token obtained by DisableAccessServices. Each call replaces the previous token and
        /// disposes it, and OnDispose releases the last one.
        /// </summary>
        private IDisposable _inputDisablingToken;
        private ICommand _nextGridCommand;
        private ICommand _previousGridCommand;
        /// <summary>
        /// Lazy cache of the selected cells. Null means stale, and OnCellPropertyChanged resets it
        /// to null whenever an IsSelected change arrives.
        /// </summary>
        private IReadOnlyList<EditableCellViewModel> _selectedCells;
        /// <summary>
        /// Lazy cache for SelectedEditableCommandsCells. It is reset when the selection changes or
        /// when a selected cell's Content changes.
        /// </summary>
        private IReadOnlyList<CellEditableCommandsContentViewModel> _selectedEditableCommandsCells;
        /// <summary>
        /// Held only between BeforeActionExecuted and AfterActionExecuted of a non-preview action.
        /// Both handlers throw if they find this field in the wrong state, so the two events must
        /// always come in pairs.
        /// </summary>
        private IDisposable _selectionChangedSuppressionToken;
        private SidebarViewModel _sidebar;
        /// <summary>
        /// Grid names in the order given by sorting the storage grid set. The next and previous
        /// grid commands cycle through this array.
        /// </summary>
        private string[] _sortedGridNames;

        protected GridEditorViewModelBase(GridSetViewModel gridSetViewModel, GridWindowViewModelBase parent)
        {
            Parent = parent;
            CommandBrowserState = AddDisposable(new CommandBrowserState());
            EditingContext = AddDisposable(new GridEditingContext(false));
            GridSet = AddDisposable(gridSetViewModel);
            // Loads the navigation's current grid before anything else reads Grid. The Grid setter
            // writes EditingContext.Target and attaches cell handlers, so EditingContext has to
            // exist first.
            ChangeGrid(GridApp.Navigation.GetValidCurrentGrid());

            // Initial order only. UpdateSortedGridNames rebuilds the array whenever the grid
            // collection changes.
            _sortedGridNames = SortGridNames(GridSet.StorageGridSet);

            // These two handlers wrap every non-preview edit action in a selection suppression
            // token. The paired remove lambdas let the handlers be unsubscribed when this view
            // model is disposed.
            AddDisposableEventHandler<EventHandler<EditActionEventArgs<IGridViewModel>>>(x => EditingContext.BeforeActionExecuted += x, x => EditingContext.BeforeActionExecuted -= x, BeforeActionExecuted);
            AddDisposableEventHandler<EventHandler<EditActionEventArgs<IGridViewModel>>>(x => EditingContext.AfterActionExecuted += x, x => EditingContext.AfterActionExecuted -= x, AfterActionExecuted);
            AddDisposableEventHandler<NotifyCollectionChangedEventHandler>(x => GridSet.Grids.CollectionChanged += x, x => GridSet.Grids.CollectionChanged -= x, UpdateSortedGridNames);

            // The remote-change subscriptions and the first newer-version check are queued on the
            // UI thread at low priority instead of running inside the constructor. Dropbox events
            // pass false for canFlagConflictingCopy and user grid set events pass true.
            ServiceContainer.GlobalInstance.GetService<IDispatcher>().QueueOnUIThread(async () =>
            {
                AddDisposableEventHandler<EventHandler<FileEventArgs>>(x => GridApp.DropboxManager.RemoteFileEvent += x, x => GridApp.DropboxManager.RemoteFileEvent -= x, (s, e) => OnRemoteFileEvent(e, false));
                AddDisposableEventHandler<EventHandler<FileEventArgs>>(x => GridApp.UserGridSets.GridSetChangedEvent += x, x => GridApp.UserGridSets.GridSetChangedEvent -= x, (s, e) => OnRemoteFileEvent(e, true));

                // Runs only after both remote handlers are attached.
                await CheckForUnSyncedUpdates();
            }, InvokePriority.Low);

            // Keeps the trailing unsaved marker in the title in step with
            // EditingContext.HasUnsavedChanges.
            this.AddPropertyChangedEventHandler(() => EditingContext.HasUnsavedChanges, (s, e) => { RefreshTitle(); });

            DisableAccessServices();

            // Tabs are added last. UpdateEnabledTabs first checks whether the list is empty, so it
            // can safely run before this point.
            _tabs.Add(AddDisposable(new BackstageTabViewModel(this, EditingContext)));
            _tabs.Add(AddDisposable(new HomeTabViewModel(this, EditingContext)));
            _tabs.Add(AddDisposable(new GridTabViewModel(this, EditingContext)));
            _tabs.Add(AddDisposable(new LayoutTabViewModel(this, EditingContext)));
            _tabs.Add(AddDisposable(new StyleTabViewModel(this, EditingContext)));
        }

        /// <summary>
        /// Each tab accessor scans _tabs and requires exactly one tab of its type to be present.
        /// </summary>
        public BackstageTabViewModel FileTab { get { return _tabs.OfType<BackstageTabViewModel>().Single(); } }
        public HomeTabViewModel HomeTab { get { return _tabs.OfType<HomeTabViewModel>().Single(); } }
        public StyleTabViewModel StyleTab { get { return _tabs.OfType<StyleTabViewModel>().Single(); } }
        public LayoutTabViewModel LayoutTab { get { return _tabs.OfType<LayoutTabViewModel>().Single(); } }
        public GridTabViewModel GridTab { get { return _tabs.OfType<GridTabViewModel>().Single(); } }
        public bool IsFullScreenWhenMaximised { get { return false; } }
        public InputManager InputManager { get { return null; } }
        public bool IsMenuBarVisible { get { return true; } }
        public bool IsComputerControl { get { return false; } }

        public bool IsRemoteEditing { get { return GridApp.User.IsRemoteUser; } }
        public GridEditingContext EditingContext { get; }
        public GridSetViewModel GridSet { get; }
        public SyreVan.Text.TextProcessing.TextProcessor TextProcessor { get { return GridSet.TextProcessor; } }
        public GridSetStyleViewModelCollection GridSetStyleCollection { get { return GridSet.GridSetStyles; } }

        public EditableGridViewModel Grid
        {
            get { return _grid; }
            private set
            {
                // The outgoing grid's selection is changed while its handlers are still attached,
                // so the resulting IsSelected notifications still update this editor's selection
                // state.
                if (_grid != null)
                {
                    SelectionHelper.ChangeSelection(_grid, null);
                }

                DetachGridHandlers();
                _grid = value;
                EditingContext.Target = value;
                // Each time a grid is shown, its letter cells are set to lower case, and its
                // grammar cells are recomputed from a fresh verb state when a grid is present.
                CapitalisationHelper.UpdateLetterCells(value, Capitalisation.LowerCase);
                if (value != null)
                {
                    GrammarHelper.UpdateGrammarCells(value, value.Cells, new VerbState(), null);
                }
                AttachGridHandlers();

                NotifyOfPropertyChange(() => Grid);
                // Simulates an IsSelected change with this view model as the sender. The caches,
                // HasSelectedCells and HasSingleSelectedCell are recomputed for the new grid. The
                // handler then returns early because the sender is not a selected cell.
                OnCellPropertyChanged(this, new PropertyChangedEventArgs(ObservablePropertyChange.GetPropertyName(() => default(EditableCellViewModel).IsSelected)));
            }
        }

        /// <summary>
        /// Needs a non-null grid. It is built by scanning every cell for a selection type other
        /// than None, and the result is cached until the next IsSelected change.
        /// </summary>
        [DependsOn("HasSelectedCells")]
        public IReadOnlyList<EditableCellViewModel> SelectedCells { get { return _selectedCells ?? (_selectedCells = _grid.Cells.Cast<EditableCellViewModel>().Where(x => x.IsSelected != CellSelectionType.None).ToList()); } }

        [DependsOn("SelectedCells")]
        public IEnumerable<EditableCellViewModel> SelectedEditableCaptionAndImageCells
        {
            get
            {
                // A cell qualifies only if none of its commands set the image programmatically and
                // its caption and image content is the editable kind. On Windows only, a cell with
                // editable image content also qualifies if it is a word list cell.
                Func<EditableCellViewModel, bool> areAllSelectedCellsEditableCaptionAndImageCells = cell =>
                {
                    if (cell.Content.CommandsContent.CommandsForExecute.Any(x => x.CommandDefinition.SetsImageProgrammatically()))
                    {
                        return false;
                    }
                    if (cell.Content.CaptionAndImageContent is CellEditableCaptionAndImageContentViewModel)
                    {
                        return true;
                    }
                    if (PlatformUtility.PlatformType == PlatformType.Windows && cell.Content.CaptionAndImageContent is ICellEditableImageContentViewModel)
                    {
                        if (cell.Content.IsWordListCellContent(false))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    return false;
                };
                // All or nothing. With three selected cells where one has a command that sets its
                // image, the result is empty rather than the other two cells.
                return SelectedCells.All(areAllSelectedCellsEditableCaptionAndImageCells) ? SelectedCells : Enumerable.Empty<EditableCellViewModel>();
            }
        }

        [DependsOn("SelectedEditableCaptionAndImageCells")]
        public IEnumerable<ICellEditableImageContentViewModel> SelectedEditableCaptionAndImages
        {
            get
            {
                // Maps the qualifying cells to their caption and image content. The result is
                // empty whenever the all-or-nothing test above fails.
                return SelectedEditableCaptionAndImageCells.Select(x => x.Content.CaptionAndImageContent).Cast<ICellEditableImageContentViewModel>();
            }
        }

        [DependsOn("SelectedCells")]
        public IEnumerable<CellStyleContentViewModel> SelectedEditableStyleCells { get { return SelectedCells.Select(x => x.Content.StyleContent); } }

        [DependsOn("SelectedCells")]
        public IReadOnlyList<CellEditableCommandsContentViewModel> SelectedEditableCommandsCells
        {
            get
            {
                // All or nothing, like the caption filter. If any selected cell has commands
                // content that is not editable, an empty array is cached, which also makes
                // HasSelectedEditableCommandsCells false.
                if (_selectedEditableCommandsCells == null)
                {
                    if (SelectedCells.All(x => x.Content.CommandsContent is CellEditableCommandsContentViewModel))
                    {
                        _selectedEditableCommandsCells = SelectedCells.Select(x => x.Content.CommandsContent).Cast<CellEditableCommandsContentViewModel>().ToList();
                    }
                    else
                    {
                        _selectedEditableCommandsCells = new CellEditableCommandsContentViewModel[0];
                    }
                }
                return _selectedEditableCommandsCells;
            }
        }

        /// <summary>
        /// Set by OnCellPropertyChanged from GetSelectedAutoContentType. It is null unless every
        /// selected cell is auto content of one shared sub type.
        /// </summary>
        [DependsOn("SelectedCells")]
        public string SelectedAutoContentType { get; private set; }

        /// <summary>
        /// Each selection flag raises a change notification only when its value actually changes,
        /// so the repeated recomputation in OnCellPropertyChanged stays quiet when nothing differs.
        /// </summary>
        public bool HasSingleSelectedCell
        {
            get { return _hasSingleSelectedCell; }
            private set
            {
                if (_hasSingleSelectedCell == value)
                {
                    return;
                }
                _hasSingleSelectedCell = value;
                NotifyOfPropertyChange(() => HasSingleSelectedCell);
            }
        }

        public bool HasSelectedCells
        {
            get { return _hasSelectedCells; }
            private set
            {
                if (_hasSelectedCells == value)
                {
                    return;
                }
                _hasSelectedCells = value;
                NotifyOfPropertyChange(() => HasSelectedCells);
            }
        }

        public bool HasSelectedVisibilitiesCells
        {
            get { return _hasSelectedVisibilitiesCells; }
            private set
            {
                if (_hasSelectedVisibilitiesCells == value)
                {
                    return;
                }
                _hasSelectedVisibilitiesCells = value;
                NotifyOfPropertyChange(() => HasSelectedVisibilitiesCells);
            }
        }
        public bool HasSelectedEditableCaptionAndImageCells
        {
            get { return _hasSelectedEditableCaptionAndImageCells; }
            private set
            {
                if (_hasSelectedEditableCaptionAndImageCells == value)
                {
                    return;
                }
                _hasSelectedEditableCaptionAndImageCells = value;
                NotifyOfPropertyChange(() => HasSelectedEditableCaptionAndImageCells);
            }
        }

        public bool HasSelectedEditableCommandsCells
        {
            get { return _hasSelectedEditableCommandsCells; }
            private set
            {
                if (_hasSelectedEditableCommandsCells == value)
                {
                    return;
                }
                _hasSelectedEditableCommandsCells = value;
                NotifyOfPropertyChange(() => HasSelectedEditableCommandsCells);
            }
        }

        /// <summary>
        /// Recomputed by RefreshCanChangeCellCaption after every relevant selection or content
        /// change.
        /// </summary>
        public bool CanChangeCellCaption
        {
            get { return _canChangeCellCaption; }
            private set
            {
                if (_canChangeCellCaption == value)
                {
                    return;
                }
                _canChangeCellCaption = value;
                NotifyOfPropertyChange(() => CanChangeCellCaption);
            }
        }

        [DependsOn("CanChangeCellCaption")]
        public bool CanFocusChangeCellCaption { get { return !CanChangeCellCaption; } }

        /// <summary>
        /// Reads the editing flag of the single selected cell. The setter does nothing unless the
        /// caption can be changed, cell dragging is enabled (neither scan blocks nor auditory
        /// prompts shown) and exactly one cell is selected.
        /// </summary>
        public bool IsChangingCellCaption
        {
            get { return HasSingleSelectedCell && SelectedCells.Single().IsEditingCaption; }
            set
            {
                if (CanChangeCellCaption && IsCellDraggingEnabled && HasSingleSelectedCell)
                {
                    SelectedCells.Single().IsEditingCaption = value;
                }
            }
        }

        /// <summary>
        /// Created on first access and reused afterwards. Executing it goes through the
        /// IsChangingCellCaption setter and all of its checks.
        /// </summary>
        public ICommand ChangeCellCaptionCommand { get { return _changeCellCaptionCommand ?? (_changeCellCaptionCommand = new RelayCommand(() => IsChangingCellCaption = true)); } }
        [DependsOn("AreScanBlocksVisible", "AreAuditoryPromptsVisible")]
        public bool IsCellDraggingEnabled { get { return !AreScanBlocksVisible && !AreAuditoryPromptsVisible; } }

        public bool AreScanBlocksVisible
        {
            get { return _areScanBlocksVisible; }
            set
            {
                // Scan blocks and auditory prompts never show together. Turning this mode on first
                // switches the other one off through its own setter, which rebuilds the sidebar
                // for the cleared mode before this setter rebuilds it again.
                if (value && AreAuditoryPromptsVisible)
                {
                    AreAuditoryPromptsVisible = false;
                }
                if (_areScanBlocksVisible == value)
                {
                    return;
                }
                _areScanBlocksVisible = value;
                NotifyOfPropertyChange(() => AreScanBlocksVisible);
                // The sidebar and tab enablement depend on these modes, so the selection handling
                // is run again.
                OnSelectedCellsChanged();
            }
        }

        public bool AreAuditoryPromptsVisible
        {
            get { return _areAuditoryPromptsVisible; }
            set
            {
                // Mirror of the scan block setter: turning prompts on first switches scan blocks
                // off.
                if (value && AreScanBlocksVisible)
                {
                    AreScanBlocksVisible = false;
                }
                if (_areAuditoryPromptsVisible == value)
                {
                    return;
                }
                _areAuditoryPromptsVisible = value;
                NotifyOfPropertyChange(() => AreAuditoryPromptsVisible);
                OnSelectedCellsChanged();
            }
        }

        /// <summary>
        /// Replacing the sidebar disposes the previous one, so each new instance assigned here is
        /// owned by this editor from then on.
        /// </summary>
        public SidebarViewModel Sidebar
        {
            get { return _sidebar; }
            set
            {
                if (_sidebar == value)
                {
                    return;
                }
                _sidebar?.Dispose();
                _sidebar = value;
                NotifyOfPropertyChange(() => Sidebar);
            }
        }

        public string FollowJumpLabel { get { return StringTranslator.T("Follow Jump", "Grid Editor Shortcuts"); } }
        public ICommand FollowJumpCommand
        {
            get
            {
                // Follows every jump command shown in the current command sidebar, in order. It
                // does nothing when the sidebar is of another kind.
                return _followJumpCommand ?? (_followJumpCommand = new DelegateCommand(() =>
                {
                    foreach (var command in GetJumpCommands())
                    {
                        command.FollowJump();
                    }
                }));
            }
        }

        public ICommand NextGridCommand
        {
            get
            {
                return _nextGridCommand ?? (_nextGridCommand = new DelegateCommand(() =>
                {
                    // Wraps to the first name after the last one. If the current grid is not in
                    // the list and the lookup gives -1, the index becomes 0 and the first grid is
                    // shown.
                    var index = _sortedGridNames.IndexOf(GridApp.Navigation.CurrentGrid) + 1;

                    if (index >= _sortedGridNames.Length)
                    {
                        index = 0;
                    }

                    GridApp.Navigation.JumpToGrid(_sortedGridNames[index]);
                }));
            }
        }

        public ICommand PreviousGridCommand
        {
            get
            {
                return _previousGridCommand ?? (_previousGridCommand = new DelegateCommand(() =>
                {
                    // Wraps to the last name before the first one. A lookup of -1 gives -2 here,
                    // which also wraps to the last grid.
                    var index = _sortedGridNames.IndexOf(GridApp.Navigation.CurrentGrid) - 1;

                    if (index < 0)
                    {
                        index = _sortedGridNames.Length - 1;
                    }

                    GridApp.Navigation.JumpToGrid(_sortedGridNames[index]);
                }));
            }
        }

        [DependsOn("HasSelectedCells", "Sidebar")]
        public bool CanFollowJump
        {
            get
            {
                // True while the current command sidebar lists at least one jump command.
                return GetJumpCommands().Any();
            }
        }

        [DependsOn("SelectedCells", "AreScanBlocksVisible", "AreAuditoryPromptsVisible")]
        public bool CanCreateCell
        {
            get
            {
                // Needs a selection, neither special mode active, and every selected cell
                // reporting CanCreateCell. An empty selection gives false, even though All alone
                // would be true.
                return HasSelectedCells && !AreScanBlocksVisible && !AreAuditoryPromptsVisible && SelectedCells.All(c => c.CanCreateCell);
            }
        }

        /// <summary>
        /// Asks the Dropbox manager for this grid set's sync state by name on every read.
        /// </summary>
        protected bool IsNewerRemoteVersionAvailable { get { return GridApp.DropboxManager.GetRemoteFileSyncState(GridSet.Name) == FileSyncState.NewerVersionRequired; } }
        public string CreateCellLabel { get { return StringTranslator.T("Create Cell", "Grid Editor Shortcuts"); } }
        public IAsyncCommand CreateCellCommand
        {
            get
            {
                // Built once. It opens the command browser for the chosen definition and is
                // enabled by CanCreateCell. The notifier from WithNotifier is tied to that
                // property and registered for disposal.
                return _createCellCommand ?? (_createCellCommand = (IAsyncCommand)new EditActionCommandNoPreview<CommandDefinition>(EditingContext, async v => await ShowCommandBrowser(v), v => CanCreateCell).WithNotifier(this, n => AddDisposable(n), vm => vm.CanCreateCell));
            }
        }

        public event EventHandler CellCaptionChanged;

        public event EventHandler CellPictureSuggestionsChanged;

        public event EventHandler GridSetAppearanceChanged;

        public event EventHandler SelectedCellsChanged;

        public GridWindowViewModelBase Parent { get; }
        /// <summary>
        /// Set once the user agrees to leave for a remote change. After that, RequestClose returns
        /// No without saving and later remote prompts are skipped.
        /// </summary>
        protected bool ClosingBecauseOfNewerRemoteVersion { get; set; }
        protected virtual bool SaveChangesAutomatically { get { return false; } }

        internal CommandBrowserState CommandBrowserState { get; }
        /// <summary>
        /// Live suppression tokens. OnSelectedCellsChanged does nothing while this list is not
        /// empty.
        /// </summary>
        protected List<SelectionChangedSuppressionToken> SelectionChangedSuppressionTokens { get; } = new List<SelectionChangedSuppressionToken>();

        /// <summary>
        /// Factory for an editable grid whose cells are all created as EditableCellViewModel, which
        /// the casts to that type throughout this class rely on.
        /// </summary>
        public static GridViewModel CreateEditableGridViewModel(GridSetViewModel gridSet, GridContainer gridContainer, IPlugInManager plugInManager)
        {
            return new EditableGridViewModel(gridSet, gridContainer, plugInManager, (g, c, cc) => new EditableCellViewModel(g, c, cc));
        }

        public void RefreshTitle()
        {
            NotifyOfPropertyChange(() => WindowTitle);
        }

        /// <summary>
        /// Wraps the command so the key does nothing while the File (backstage) tab is open. When
        /// the tab is closed, the command runs with a null parameter.
        /// </summary>
        public InputKeyBinding KeyBindingUnlessBackstage(ICommand command, InputKey key)
        {
            return Parent.CreateKeyBinding(new DelegateCommand(() =>
            {
                if (!FileTab.IsOpen)
                {
                    command.Execute(null);
                }
            }), key);
        }

        public void ChangeAutoContentPage(AutoContentPageDirection direction)
        {
            // The guard requires exactly one selected auto content cell with a page command.
            // SelectedAutoContentType has then been taken from that one cell and is used as the
            // paginator key.
            if (GetSelectedAutoContentPageCommand() == null)
            {
                return;
            }

            Grid.AutoContentPaginators[SelectedAutoContentType].GoToPage(direction);
        }

        /// <summary>
        /// True only when the single selected auto content cell has a page command whose parameters
        /// give the requested direction. A cell whose command pages one way enables only that
        /// direction.
        /// </summary>
        public bool CanChangeAutoContentPage(AutoContentPageDirection direction)
        {
            Command command = GetSelectedAutoContentPageCommand();
            if (command == null)
            {
                return false;
            }
            if (AutoContentPageCommandDefinition.GetPageDirection(command.Parameters) != direction)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Closes the backstage first. The result is No when leaving for a newer remote version and
        /// Yes when nothing is unsaved; otherwise it is the prompt's answer. A failed save after
        /// Yes or OK turns into Cancel, and No returns without saving.
        /// </summary>
        public async Task<PlatformMessageBoxResult> RequestClose()
        {
            FileTab.IsOpen = false;
            if (ClosingBecauseOfNewerRemoteVersion)
            {
                return PlatformMessageBoxResult.No;
            }
            if (EditingContext.HasUnsavedChanges)
            {
                PlatformMessageBoxResult result;
                // The prompt is skipped only when the subclass saves automatically and no newer
                // remote version exists. A pending remote version always forces the question and
                // adds an overwrite warning to the message.
                if (IsNewerRemoteVersionAvailable || !SaveChangesAutomatically)
                {
                    string message = String.Format(StringTranslator.T("Do you want to save your changes to the grid set '{0}'?{1}", "Grid Editor Prompts"), GridSet.DisplayName, IsNewerRemoteVersionAvailable ? "\n" + StringTranslator.T("Warning: A newer version of this gridset is available, saving this gridset will overwrite the newer version.", "Grid Editor Prompts") : String.Empty);
                    result = await MessageBoxUtility.ShowAsync(message,
                        StringTranslator.T("Unsaved Changes", "Grid Editor Prompts"), PlatformMessageBoxButton.YesNoCancel, PlatformMessageBoxResult.Yes);
                }
                else
                {
                    result = PlatformMessageBoxResult.Yes;
                }
                if (result == PlatformMessageBoxResult.Yes || result == PlatformMessageBoxResult.OK)
                {
                    if (!await TrySaveGridSet())
                    {
                        return PlatformMessageBoxResult.Cancel;
                    }
                }
                return result;
            }
            return PlatformMessageBoxResult.Yes;
        }

        public async Task RequestDiscardChanges()
        {
            // Asks for confirmation only when there are unsaved changes; any answer other than Yes
            // leaves the editor open.
            if (EditingContext.HasUnsavedChanges)
            {
                PlatformMessageBoxResult messageBoxResult = await MessageBoxUtility.ShowAsync(StringTranslator.T("Are you sure you want to discard your changes?", "Grid Editor"), null, PlatformMessageBoxButton.YesNo, PlatformMessageBoxResult.Yes);
                if (messageBoxResult != PlatformMessageBoxResult.Yes)
                {
                    return;
                }
            }
            await DiscardChangesAndSwitchToViewer();
        }

        public async Task DiscardChangesAndSwitchToViewer()
        {
            // Switches the app's current grid set to this one by name, keeping its read-only flag.
            // The edits held here are not saved first.
            await GridApp.SetCurrentGridSetAsync(GridSet.StorageGridSet.IsReadOnly, new GridSetItem(GridSet.Name), false);
        }

        public void RefreshCanChangeCellCaption()
        {
            // cell is null when nothing is selected, but HasSingleSelectedCell is then false and
            // short-circuits before cell is used. The caption can be changed only if the content
            // is editable and every command on the cell allows caption changes.
            var cell = SelectedCells.FirstOrDefault()?.Content;
            CanChangeCellCaption = HasSingleSelectedCell &&
                                   cell.CaptionAndImageContent != null && cell.CaptionAndImageContent.IsEditable &&
                                   !cell.CommandsContent.CommandsForExecute.Any(x => !x.CommandDefinition.CanChangeCellCaption(x.Parameters));
            // IsChangingCellCaption is derived from the selection, so its listeners are notified
            // after every refresh.
            NotifyOfPropertyChange(() => IsChangingCellCaption);
        }

        public IDisposable GetSelectionChangedSuppressionToken(bool raiseEventOnDispose)
        {
            // With raiseEventOnDispose set, the token runs OnSelectedCellsChanged when released;
            // otherwise releasing it only removes it from the list.
            return new SelectionChangedSuppressionToken(SelectionChangedSuppressionTokens, raiseEventOnDispose ? OnSelectedCellsChanged : (Action)null);
        }

        public async Task ShowUserSettings(Type initialTab, Action<BrowserTabViewModelBase> callback = null)
        {
            // Settings are edited through a separate context that starts with this context's
            // unsaved flag and targets the same grid. A true flag is copied back afterwards, but a
            // false one never clears this context's flag.
            using (var editingContext = new GridEditingContext(EditingContext.HasUnsavedChanges)
            {
                Target = EditingContext.Grid
            })
            {
                await ServiceContainer.GlobalInstance.GetService<IWindowManager>().ShowSettingsWindow(Parent, initialTab, callback, editingContext, null, true);
                if (editingContext.HasUnsavedChanges)
                {
                    EditingContext.HasUnsavedChanges = true;
                }
            }

            // Auto content can have bits like commands changed, so refresh the views...

            foreach (var paginator in Grid.AutoContentPaginators)
            {
                paginator.Source.Refresh();
            }

            // Takes a fresh disabling token, releasing the one held before, and refreshes the
            // title in case the unsaved flag changed.
            DisableAccessServices();
            RefreshTitle();
        }

        public void DisableAccessServices()
        {
            // The new token is obtained before the old one is released, so there is never a moment
            // without a token.
            IDisposable accessServiceDisablingToken = InputManager.GetCurrentDisablingToken(true);
            _inputDisablingToken?.Dispose();
            _inputDisablingToken = accessServiceDisablingToken;
        }

        protected CommandEditingContext CreateCommandEditingContext(CommandListOwner commandListOwner)
        {
            return new CommandEditingContext(this, null, commandListOwner, Parent);
        }

        protected Task<GridEditActionGroup> ShowCommandBrowser(CommandDefinition command)
        {
            // The owner marks the target as one empty cell or many, depending on how many cells
            // are selected.
            var commandListOwner = HasSingleSelectedCell ? CommandListOwners.SingleEmptyCell : CommandListOwners.MultipleEmptyCells;
            return ShowCommandBrowser(commandListOwner, command);
        }

        protected virtual void AfterActionExecuted(object sender, EditActionEventArgs<IGridViewModel> e)
        {
            if (e.IsPreview)
            {
                // ignore
                return;
            }

            // Must be paired with BeforeActionExecuted. A missing token means the events arrived
            // out of order.
            if (_selectionChangedSuppressionToken == null)
            {
                throw new InvalidOperationException();
            }

            // We need to make sure all the selection changed events have been raised before saving, since some
            // of them can update gonme when borders are updated, which is important to save
            _selectionChangedSuppressionToken.Dispose();
            _selectionChangedSuppressionToken = null;

            // Assumes every non-preview action on this context is a grid edit action.
            IGridEditAction gridEditAction = (IGridEditAction)e.EditAction;
            // On undo, the selection recorded in the action is restored cell by cell, and cells it
            // did not record are cleared. The editor then jumps to the action's grid if it is not
            // the one shown.
            if (e.IsUndo)
            {
                foreach (EditableCellViewModel cell in gridEditAction.Target.Cells)
                {
                    cell.IsSelected = gridEditAction.SelectedCells.ContainsKey(cell) ? gridEditAction.SelectedCells[cell] : CellSelectionType.None;
                }
                if (gridEditAction.Target != Grid)
                {
                    GridApp.Navigation.JumpToGrid(gridEditAction.Target.Name);
                }
            }

            // With no list of invalidated thumbnails, every grid in the set is affected; otherwise
            // only the grids whose names appear in the list. For example, a list holding one name
            // regenerates the guid of that grid only.
            IEnumerable<GridContainer> gridsToInvalidate = GridSet.StorageGridSet.Grids;
            if (gridEditAction.InvalidatedThumbnails != null)
            {
                var gridNameLookup = gridEditAction.InvalidatedThumbnails.ToLookup(g => g);
                gridsToInvalidate = gridsToInvalidate.Where(g => gridNameLookup.Contains(g.Name));
            }
            foreach (var gridContainer in gridsToInvalidate)
            {
                gridContainer.Grid.GenerateGuid();
            }

            FileTab.GridsViewModel.InvalidateThumbnails(gridsToInvalidate);

            // normally the thumbnails will be invalidated by a change in grid guid , so we don't need a separate notification
            if (gridEditAction.InvalidatedThumbnails == null)
            {
                GridSetAppearanceChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns at once while any suppression token is live. Otherwise it picks the sidebar in
        /// this order: scan blocks, auditory prompts, no selection, all selected cells empty, one
        /// shared auto content type, a single cell, then mixed selection. Finally it updates tab
        /// enablement and raises SelectedCellsChanged.
        /// </summary>
        protected void OnSelectedCellsChanged()
        {
            if (SelectionChangedSuppressionTokens.Any())
            {
                return;
            }

            if (AreScanBlocksVisible)
            {
                var scanBlockSidebarViewModel = Sidebar as ScanBlockSidebarViewModel;
                // Rebuilt only when the grid or the ordered list of selected cells differs, so
                // reselecting the same cells keeps the existing scan block sidebar.
                if (scanBlockSidebarViewModel == null || scanBlockSidebarViewModel.Grid != Grid || !scanBlockSidebarViewModel.Cells.SequenceEqual(SelectedCells))
                {
                    Sidebar = new ScanBlockSidebarViewModel(Grid, SelectedCells, this);
                }
            }
            else if (AreAuditoryPromptsVisible)
            {
                // A new instance every time, which replaces and disposes the current sidebar.
                Sidebar = new AudioDescriptionPreviewSidebarViewModel(GridSet, Grid);
            }
            else if (!HasSelectedCells)
            {
                Sidebar = CreateCreateSidebarViewModel();
            }
            else if (SelectedCells.All(c => c.Content.CellType == CellType.None && c.Content.IsEmpty))
            {
                // Except on the desktop platform, a single empty cell with editable commands shows
                // its command list instead of the create sidebar.
                if (PlatformUtility.PlatformType != PlatformType.Desktop && HasSingleSelectedCell && SelectedCells.Single().Content.CommandsContent is IEditableCellCommandsContentViewModel)
                {
                    SetCommandSidebar(SelectedCells.Single());
                }
                else
                {
                    Sidebar = CreateCreateSidebarViewModel();
                }
            }
            else if (SelectedAutoContentType != null)
            {
                var commandSidebar = Sidebar as CommandSidebarViewModel;
                // The first selected cell's commands and sub type represent the whole selection
                // here.
                var commands = ((IEditableCellCommandsContentViewModel)SelectedCells.First().Content.CommandsContent).CommandsForEdit;
                var specialCellInfo = GridApp.GetSpecialCellInfo(CellType.AutoContent, SelectedCells.First().Content.CellSubType);
                if (specialCellInfo == null)
                {
                    Sidebar = new InfoSidebarViewModel(StringTranslator.T("Unknown auto content", "Grid Editor"), StringTranslator.T("This type of auto content cell is not recognised.", "Grid Editor"));
                }
                else
                {
                    var title = String.Format(StringTranslator.T("{0} auto content", "Grid Editor"), specialCellInfo.DisplayName);
                    // Kept when the current command sidebar already edits the same command list,
                    // so repeated selection events do not rebuild it.
                    if (commandSidebar == null || commandSidebar.Commands != commands)
                    {
                        var commandListOwner = CommandListOwners.AutoContentCell;
                        Sidebar = new CommandSidebarViewModel(new CommandEditingContext(this, commands, commandListOwner, Parent),
                                                              title,
                                                              commandDefinition => ShowCommandBrowser(commandListOwner, commandDefinition),
                                                              specialCellInfo.ShortDescription, true);
                    }
                }
            }
            else if (HasSingleSelectedCell)
            {
                var cell = SelectedCells.Single();
                // A non-default cell with editable commands gets the command sidebar. Any other
                // single cell must have special cell info, or an exception is thrown.
                if (!cell.Content.IsDefault && cell.Content.CommandsContent is IEditableCellCommandsContentViewModel)
                {
                    SetCommandSidebar(cell);
                }
                else
                {
                    var info = GridApp.GetSpecialCellInfo(cell.Content.CellType, cell.Content.CellSubType);
                    if (info != null)
                    {
                        Sidebar = new InfoSidebarViewModel(info.DisplayName, info.ShortDescription);
                    }
                    else
                    {
                        throw new NotImplementedException("There should always be a sidebar displayed when you have one cell selected.");
                    }
                }
            }
            else
            {
                var mixedSelection = StringTranslator.T("Mixed selection", "Grid Editor");
                // The count is the number of selected cells, so selecting a fourth cell changes
                // the text from 3 to 4 without replacing the sidebar.
                var description = String.Format(StringTranslator.T("You have {0} cells selected.", "Grid Editor"), SelectedCells.Count());
                var commandSidebar = Sidebar as InfoSidebarViewModel;
                if (commandSidebar != null && commandSidebar.Name == mixedSelection)
                {
                    // this weirdness ensures we don't do a Sidebar change notification each time a cell is selected
                    commandSidebar.Information = description;
                }
                else
                {
                    Sidebar = new InfoSidebarViewModel(mixedSelection, description);
                }
            }
            UpdateEnabledTabs();
            SelectedCellsChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnDispose()
        {
            // Detaches the cell handlers and releases owned objects before the base disposal runs.
            DetachGridHandlers();
            _sidebar?.Dispose();
            _inputDisablingToken?.Dispose();
            base.OnDispose();
        }

        private void UpdateSortedGridNames(object sender, EventArgs e)
        {
            // Rebuilds only when the sender is a GridViewModelCollection; events from any other
            // sender leave the order unchanged.
            if (sender is GridViewModelCollection gridViewModelCollection)
            {
                _sortedGridNames = SortGridNames(gridViewModelCollection.GridSet);
            }
        }
        private string[] SortGridNames(GridSet gridSet)
        {
            return gridSet.Grids.Sort().Select(g => g.Name).ToArray();
        }

        private IEnumerable<JumpCommandParametersViewModel> GetJumpCommands()
        {
            // Only a command sidebar contributes, and its items' parameters are filtered down to
            // jump parameters.
            if (Sidebar is CommandSidebarViewModel commandSidebar)
            {
                return commandSidebar.Items.Select(c => c.Parameters).OfType<JumpCommandParametersViewModel>();
            }

            return Enumerable.Empty<JumpCommandParametersViewModel>();
        }

        private Command GetSelectedAutoContentPageCommand()
        {
            // Works on a single selection only. It returns the first auto content page command of
            // that auto content cell, or null.
            if (!HasSingleSelectedCell)
            {
                // multi selection breaks page navigation at the moment
                return null;
            }

            EditableCellViewModel cell = SelectedCells.Single();
            if (cell.Content.CellType != CellType.AutoContent)
            {
                return null;
            }

            return cell.Content.CommandsContent.CommandsForExecute.FirstOrDefault(x => x.CommandDefinition is AutoContentPageCommandDefinition);
        }

        private async Task<GridEditActionGroup> ShowCommandBrowser(CommandListOwner commandListOwner, CommandDefinition command)
        {
            // Opens the browser with a new command editing context for the given owner, together
            // with the one CommandBrowserState that this editor owns.
            return await CreateSidebarViewModel.ShowCommandBrowser(CreateCommandEditingContext(commandListOwner), CommandBrowserState, command);
        }

        private void BeforeActionExecuted(object sender, EditActionEventArgs<IGridViewModel> e)
        {
            if (e.IsPreview)
            {
                // ignore
                return;
            }

            // A token already held means an earlier action never reached AfterActionExecuted.
            if (_selectionChangedSuppressionToken != null)
            { 
                throw new InvalidOperationException();
            }
            // Selection notifications during the action are held back and raised once, when the
            // token is disposed after the action.
            _selectionChangedSuppressionToken = GetSelectionChangedSuppressionToken(true);
        }

        private async Task CheckForUnSyncedUpdates()
        {
            // Prompts only when storage reports that a newer version is required. The answer is
            // handled like other remote events, except that it never flags a conflicting copy.
            if (IsNewerRemoteVersionAvailable)
            {
                var localizedPlatformAppName = PlatformUtility.AppName;
                var message = String.Format(StringTranslator.T("A newer version of this grid set is available that requires an update to {0}. Editing this grid set will overwrite the newer version. Do you want to continue?", "Grid Editor Prompts"), localizedPlatformAppName);
                await AskIfUserWantsToAcceptRemoteChange(GridSet.Name, message, false);
            }
        }

        private async void OnRemoteFileEvent(FileEventArgs e, bool canFlagConflictingCopy)
        {
            // Ignores events while no grid set is current. An older-than-remote or conflicting
            // state and a remote deletion each go through the same prompt flow, each with its own
            // message.
            if (GridApp.CurrentGridSet == null)
            {
                return;
            }

            if (e.SyncState == FileSyncState.OlderThanRemote || e.SyncState == FileSyncState.ConflictingEdit)
            {
                var message = StringTranslator.T(
                    "A newer version of this grid set is available. Would you like to switch to it? Click Yes to switch to the newer version and lose your current changes. Click No to keep your current changes.", "Grid Editor Prompts");
                await AskIfUserWantsToAcceptRemoteChange(e.Name, message, canFlagConflictingCopy);
            }

            if (e.SyncState == FileSyncState.DeletedOnRemote)
            {
                var message = StringTranslator.T(
                    "This grid set has been deleted on another computer. Would you like to close the grid set now? Click Yes to close the grid set. Click No to keep the grid set open.", "Grid Editor Prompts");
                await AskIfUserWantsToAcceptRemoteChange(e.Name, message, canFlagConflictingCopy);
            }
        }

        private async Task AskIfUserWantsToAcceptRemoteChange(string name, string message, bool canFlagConflictingCopy)
        {
            // Matches on the file name part only and ignores case, so a path ending in this set's
            // name counts. Sets already flagged as conflicting copies, and editors already
            // leaving, are skipped.
            if (!String.Equals(Path.GetFileName(name), GridSet.Name, StringComparison.OrdinalIgnoreCase) || GridSet.IsConflictingCopy || ClosingBecauseOfNewerRemoteVersion)
            {
                // ignore as we don't care about this gridset
                return;
            }

            // Yes marks the editor as leaving, which makes RequestClose skip saving, and runs the
            // grid explorer command. No, when canFlagConflictingCopy is set, marks the set as a
            // conflicting copy, which silences later prompts for it.
            if (await MessageBoxUtility.ShowAsync(message, StringTranslator.T("Remote Editing", "Grid Editor Prompts"), PlatformMessageBoxButton.YesNo, PlatformMessageBoxResult.Yes) == PlatformMessageBoxResult.Yes)
            {
                ClosingBecauseOfNewerRemoteVersion = true;
                FileTab.SettingsRibbonGroup.GridExplorerCommand.Execute(null);
            }
            else if (canFlagConflictingCopy)
            {
                GridSet.IsConflictingCopy = true;
                Logger.Instance.Info($"Flaging {name} as conflicting copy because user did not answer yes to \"{message}\"");
            }
        }

        private void AttachGridHandlers()
        {
            // Subscribes to every current cell and to the collection itself, so later additions
            // and removals keep the subscriptions in step, then tells the paginators that the grid
            // changed.
            if (_grid != null)
            {
                HookupCellsCollectionChangedEvents();
                _grid.Cells.CollectionChanged += Cells_CollectionChanged;
                _grid.AutoContentPaginators.OnGridChanged();
            }
        }

        private void DetachGridHandlers()
        {
            // Reverse of AttachGridHandlers; the paginators are not notified here.
            if (_grid != null)
            {
                RemoveCellsCollectionChangedEvents();
                _grid.Cells.CollectionChanged -= Cells_CollectionChanged;
            }
        }
        private void HookupCellsCollectionChangedEvents()
        {
            HookupCellsCollectionChangedEvents(Grid.Cells);
        }
        private void HookupCellsCollectionChangedEvents(IEnumerable cells)
        {
            // Each subscribed cell is recorded so it can be unsubscribed later. The cast assumes
            // every item is an EditableCellViewModel.
            foreach (EditableCellViewModel cell in cells)
            {
                cell.PropertyChanged += OnCellPropertyChanged;
                cell.StyleChanged += OnCellPropertyChanged;
                cell.CaptionChanged += OnCellCaptionChanged;
                cell.PictureSuggestionsChanged += OnCellPictureSuggestionsChanged;
                _attachedEventHandlerCells.Add(cell);
            }
        }

        private void Cells_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add, Remove and Replace adjust only the affected cells. Move needs nothing because
            // subscriptions do not depend on position. Reset and any other action unsubscribe all
            // recorded cells and subscribe the grid's current ones again.
            switch (e.Action)
            {
                    case NotifyCollectionChangedAction.Add:
                        HookupCellsCollectionChangedEvents(e.NewItems);
                        // Cells that arrive already selected raise no IsSelected change of their
                        // own, so one is simulated to bring the selection up to date.
                        if (e.NewItems.Cast<EditableCellViewModel>().Any(c => c.IsSelected != CellSelectionType.None))
                        {
                            OnCellPropertyChanged(this, new PropertyChangedEventArgs(ObservablePropertyChange.GetPropertyName(() => default(EditableCellViewModel).IsSelected)));
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        RemoveCellsCollectionChangedEvents(e.OldItems);
                        break;
                    case NotifyCollectionChangedAction.Replace:
                        RemoveCellsCollectionChangedEvents(e.OldItems);
                        HookupCellsCollectionChangedEvents(e.NewItems);
                        break;
                    case NotifyCollectionChangedAction.Move:
                        break;
                    default:
                        RemoveCellsCollectionChangedEvents();
                        HookupCellsCollectionChangedEvents();
                        break;
            }
        }

        private void RemoveCellsCollectionChangedEvents()
        {
            // Iterates over a copy because the loop removes each cell from
            // _attachedEventHandlerCells.
            RemoveCellsCollectionChangedEvents(_attachedEventHandlerCells.ToList());
        }

        private void RemoveCellsCollectionChangedEvents(IList cells)
        {
            foreach (EditableCellViewModel cell in cells)
            {
                cell.PropertyChanged -= OnCellPropertyChanged;
                cell.StyleChanged -= OnCellPropertyChanged;
                cell.CaptionChanged -= OnCellCaptionChanged;
                cell.PictureSuggestionsChanged -= OnCellPictureSuggestionsChanged;
                _attachedEventHandlerCells.Remove(cell);
            }
        }

        private void OnCellCaptionChanged(object sender, EventArgs e)
        {
            CellCaptionChanged?.Invoke(this, e);
        }

        private void OnCellPictureSuggestionsChanged(object sender, EventArgs e)
        {
            CellPictureSuggestionsChanged?.Invoke(this, e);
        }

        private void OnCellPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Skipped entirely while a preview action is running.
            if (EditingContext.IsExecutingPreview)
            {
                return;
            }

            // Membership is checked before the cache is reset, so a cell that has just been
            // deselected still gets past the check below and the flags are refreshed.
            var isCellSelected = SelectedCells.Contains(sender);
            if (e.PropertyName == ObservablePropertyChange.GetPropertyName(() => default(EditableCellViewModel).IsSelected))
            {
                _selectedCells = null;
                _selectedEditableCommandsCells = null;
                HasSingleSelectedCell = SelectedCells.Count == 1;
                HasSelectedCells = SelectedCells.Count > 0;
            }
            // A change on a cell that is in the selection neither before nor after does not affect
            // the selection-derived state.
            if (!isCellSelected && !SelectedCells.Contains(sender))
            {
                return;
            }

            // A Content change can replace the commands content, so the commands cache is dropped
            // even when the selection is unchanged.
            if (e.PropertyName == ObservablePropertyChange.GetPropertyName(() => default(EditableCellViewModel).Content))
            {
                _selectedEditableCommandsCells = null;
            }

            SelectedAutoContentType = GetSelectedAutoContentType();
            HasSelectedEditableCaptionAndImageCells = SelectedEditableCaptionAndImageCells.Any();
            HasSelectedEditableCommandsCells = SelectedEditableCommandsCells.Count > 0;
            // True only with a selection in which every cell's caption and image content is
            // hideable.
            HasSelectedVisibilitiesCells = HasSelectedCells && SelectedCells.All(x => x.Content.CaptionAndImageContent.IsHideable);
            RefreshCanChangeCellCaption();
            // The sidebar is rebuilt before listeners of SelectedCells are notified.
            OnSelectedCellsChanged();
            NotifyOfPropertyChange(() => SelectedCells);
        }

        private string GetSelectedAutoContentType()
        {
            // Example: sub types A, A, A give A; A and B give null; any cell that is not auto
            // content gives null. With nothing selected, All is true but there are no sub types,
            // so the result is null.
            if (SelectedCells.All(c => c.Content.CellType == CellType.AutoContent))
            {
                var cellSubTypes = SelectedCells.Select(c => c.Content.CellSubType).Distinct().ToArray();
                if (cellSubTypes.Length == 1)
                {
                    return cellSubTypes[0];
                }
            }
            return null;
        }

        private SidebarViewModel CreateCreateSidebarViewModel()
        {
            return new CreateSidebarViewModel(this);
        }

        private void SetCommandSidebar(EditableCellViewModel cell)
        {
            // Live cells take their title and description from live cell info; other cells use a
            // generic Commands title. The sidebar is rebuilt only when it is not already editing
            // this cell's command list.
            var commandSidebar = Sidebar as CommandSidebarViewModel;
            var commandsContent = cell.Content.CommandsContent;
            var cellParameters = cell.Content.CellParameters;
            var commands = ((IEditableCellCommandsContentViewModel)commandsContent).CommandsForEdit;
            var specialCellInfo = cell.Content.CellType == CellType.LiveCell ? GridApp.GetSpecialCellInfo(CellType.LiveCell, cell.Content.CellSubType) as ILiveCellInfoDefinition : null;
            var title = specialCellInfo == null ? StringTranslator.T("Commands", "Grid Editor") : specialCellInfo.DisplayName;
            var definition = specialCellInfo == null ? null : specialCellInfo.ShortDescription;
            if (commandSidebar == null || commandSidebar.Commands != commands)
            {
                var commandListOwner = CommandListOwners.CreateSingleNonEmptyCellCommandListOwner(cell);
                var commandEditingContext = new CommandEditingContext(this, commands, commandListOwner, Parent);
                Func<CommandDefinition, Task<GridEditActionGroup>> onEditingComplete = commandDefinition => ShowCommandBrowser(commandListOwner, commandDefinition);
                Sidebar = new CommandSidebarViewModel(commandEditingContext, title, onEditingComplete, definition, true, cellParameters, specialCellInfo);
            }
        }

        private void GoToGrid(EditableGridViewModel grid)
        {
            // The old grid's Editor reference is cleared before the new grid takes it, and the new
            // grid's model is opened for read and write before the Grid setter attaches handlers.
            if (Grid != null)
            {
                Grid.Editor = null;
            }

            grid.Editor = this;
            grid.Model.Grid.EnableAccessMode(AccessMode.ReadWrite);
            Grid = grid;
        }

        public ActiveViewType ViewType { get { return ActiveViewType.Editor; } }

        [DependsOn("Grid")]
        public string WindowTitle
        {
            // Made of a fixed prefix, a remote editing tag when the user is remote, the set's
            // display name, the grid name, and an asterisk while there are unsaved changes. For
            // example, a set named Spring and a grid named Start with edits end in " - Spring -
            // Start*".
            get { return String.Concat("Grid 3", IsRemoteEditing ? " " + StringTranslator.T("Remote Editing", "General") : String.Empty, " - ", GridSet.DisplayName, " - ", Grid.Name, EditingContext.HasUnsavedChanges ? "*" : String.Empty); }
        }

        public IEnumerable<InputKeyBinding> InputBindings
        {
            get
            {
                // Yields each tab's bindings first, then the editor-wide keys, and creates new
                // command objects on each enumeration. The navigation keys are suppressed while
                // the backstage is open, but select all, select none and follow jump are not.
                foreach (InputKeyBinding binding in _tabs.SelectMany(t => t.GetInputBindings()))
                {
                    yield return binding;
                }

                yield return Parent.CreateKeyBinding(new DelegateCommand(() => SelectionHelper.SelectAllCells(Grid, CellSelectionType.Intermediate)), InputKey.SelectAll);
                yield return Parent.CreateKeyBinding(new DelegateCommand(() => SelectionHelper.SelectAllCells(Grid, CellSelectionType.None)), InputKey.SelectNone);
                yield return Parent.CreateKeyBinding(FollowJumpCommand, InputKey.FollowJump);
                yield return KeyBindingUnlessBackstage(NextGridCommand, InputKey.NextGrid);
                yield return KeyBindingUnlessBackstage(PreviousGridCommand, InputKey.PreviousGrid);
                yield return KeyBindingUnlessBackstage(new DelegateCommand(() => GridApp.Navigation.JumpToTarget(SpecialJumpTarget.Back)), InputKey.JumpBack);
                yield return KeyBindingUnlessBackstage(new DelegateCommand(() => GridApp.Navigation.JumpToTarget(SpecialJumpTarget.Home)), InputKey.JumpHome);
            }
        }

        public bool RequestCloseView(ViewClosingReason reason)
        {
            // Waits for RequestClose. Any result other than Cancel lets the view close, including
            // No, which saves nothing.
            return RequestClose().Result != PlatformMessageBoxResult.Cancel;
        }

        public CommandBatchModification ChangeGrid(string gridName, CommandExecutionContext context = null)
        {
            // The cast relies on the grid set holding editable grid view models, as built by
            // CreateEditableGridViewModel. An empty batch modification is returned.
            GridViewModel gridModel = GridSet.Grids.GetGrid(gridName);
            GoToGrid((EditableGridViewModel)gridModel);
            return new CommandBatchModification();
        }

        internal async Task<bool> TrySaveGridSet(bool closeBackstage = true)
        {
            // The parent stays disabled for the whole save. A failed save returns false and leaves
            // the unsaved flag set. On success the backstage is closed if requested, and the
            // context is marked as saved.
            using(Parent.GetDisablingToken())
            {
            if (!await GridSetPersister.TrySaveGridSetWithRetry(GridSet, this))
            {
                return false;
            }

            if (closeBackstage)
            {
                    FileTab.IsOpen = false;
            }

            EditingContext.Saved();
            return true;
            }
        }

        internal void UpdateEnabledTabs()
        {
            // Each control group is enabled exactly when neither scan blocks nor auditory prompts
            // are shown.
            if (_tabs.Any())
            {
                FileTab.IsEnabled = !AreScanBlocksVisible && !AreAuditoryPromptsVisible;
                HomeTab.IsEnabled = !AreScanBlocksVisible && !AreAuditoryPromptsVisible;
                StyleTab.IsEnabled = !AreScanBlocksVisible && !AreAuditoryPromptsVisible;
                LayoutTab.IsEnabled = !AreScanBlocksVisible && !AreAuditoryPromptsVisible;
                GridTab.IsGridGroupEnabled = !AreScanBlocksVisible && !AreAuditoryPromptsVisible;
                GridTab.IsComputerControlGroupEnabled = !AreScanBlocksVisible && !AreAuditoryPromptsVisible;
            }
        }

        /// <summary>
        /// Adds itself to the shared list when created, and on disposal removes itself and then
        /// runs its action. With two nested tokens that both raise, the first release finds the
        /// other still listed, so OnSelectedCellsChanged returns at once; only the second release
        /// rebuilds the sidebar.
        /// </summary>
        protected class SelectionChangedSuppressionToken : DisposableBase
        {
            private readonly Action _disposeAction;
            private readonly List<SelectionChangedSuppressionToken> _list;

            public SelectionChangedSuppressionToken(List<SelectionChangedSuppressionToken> list, Action disposeAction)
            {
                _list = list;
                _list.Add(this);
                _disposeAction = disposeAction;
            }

            protected override void OnDispose()
            {
                _list.Remove(this);
                _disposeAction?.Invoke();
                base.OnDispose();
            }
        }
    }
}
