/*
 * Provides one command browser tab that lists command definitions and special cell types for a
 * CommandEditingContext, filtered according to who owns the command list. The constructor turns
 * CommandListOwner into fixed filter flags, then sets up the info button, the overlay and the
 * search bar, and groups results by CategoryName. Each search runs on a worker task. The first
 * search builds the category navigator from the filtered thumbnails kept in the shared
 * CommandBrowserState. Later searches either match the search words against text fields or list
 * the current category and its child categories. When a chosen item has an editor, that editor
 * opens as the next page instead of completing the choice.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.CommandEditor;
using SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Threading;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels
{
    public class SelectCommandTabViewModel : BrowserTabViewModelBase
    {
        private readonly GridEditorViewModelBase _editor;
        private readonly AdditionalButtonsViewModel _additionalButtons;
        private string _name;
        private readonly ICommandDefinitionProvider _commandDefinitionProvider;
        private readonly CommandEditingContext _context;
        private readonly CommandBrowserState _state;
        private readonly RelayCommand _infoCommand;
        /// <summary>
        /// These flags are fixed at construction. For SingleEmptyCell, commands, auto content,
        /// workspaces and live cells are all shown. For MultipleEmptyCells, only auto-content cells
        /// are shown, because _showCommands is false.
        /// </summary>
        private readonly bool _showCommands;
        private readonly bool _showOnlyGridCommands;
        private readonly bool _showOnlySwitchCommands;
        private readonly bool _showOnlyAutoRepeatableCommands;
        private readonly bool _showAutoContent;
        private readonly bool _showWorkspacesAndLiveCells;

        public override ViewModelBase AdditionalButtons => _additionalButtons;

        /// <summary>
        /// A name passed to the constructor takes priority. The translated fallback is used only
        /// when that name is null.
        /// </summary>
        public override string Name => _name ?? (IsCreatingCell ? StringTranslator.T("Create cell", "Command Browser Window") : StringTranslator.T("Commands", "Command Browser Window"));

        public override bool CanScroll => false;

        /// <summary>
        /// True only for the SingleEmptyCell and MultipleEmptyCells owners.
        /// </summary>
        public bool IsCreatingCell => _showAutoContent || _showWorkspacesAndLiveCells;

        public CommandEditingContext CommandEditingContext => _context;

        public SelectCommandTabViewModel(CommandEditingContext context, CommandBrowserState state, ICommandDefinitionProvider commandDefinitionProvider, BrowserWindowViewModelBase window, string name) : base(window)
        {
            _context = context;
            _commandDefinitionProvider = commandDefinitionProvider;
            _editor = context.GridEditor;
            _state = state;

            _showCommands = context.CommandListOwner != CommandListOwners.MultipleEmptyCells;
            _showOnlyGridCommands = context.CommandListOwner == CommandListOwners.Grid;
            _showOnlySwitchCommands = context.CommandListOwner == CommandListOwners.Switch || context.CommandListOwner == CommandListOwners.AccessibleButtons;
            _showOnlyAutoRepeatableCommands = context.CommandListOwner == CommandListOwners.AutoRepeatCommand;
            _showAutoContent = context.CommandListOwner == CommandListOwners.SingleEmptyCell || context.CommandListOwner == CommandListOwners.MultipleEmptyCells;
            _showWorkspacesAndLiveCells = context.CommandListOwner == CommandListOwners.SingleEmptyCell;
            _name = name;
            // The Info button starts disabled. The handler added below enables it only while the
            // selection is a thumbnail.
            _infoCommand = new RelayCommand(x => Overlay.IsVisible = true) { IsEnabled = false };
            _additionalButtons = new AdditionalButtonsViewModel(HorizontalAlignment.Right);
            _additionalButtons.Add(StringTranslator.T("_Info", "Command Browser Window"), _infoCommand);
            AddPropertyChangedEventHandler(() => SelectedItem, (_, value) => _infoCommand.IsEnabled = value is CommandDefinitionThumbnailViewModel);
            Overlay = AddDisposable(new SelectCommandOverlayViewModel(this));
            // The search bar is seeded with the search text from the shared state.
            SearchBar = AddDisposable(new SearchBarViewModel(this, true, _state.SearchText));
            // Grouping uses CategoryName, which GetCommands assigns to each thumbnail before it is
            // shown.
            CreateGroupedItems().SetGroupDescription<IHasCategoryName>(x => x.CategoryName, StringComparison.Ordinal);
            Search(true);
        }


        [DependsOn("SelectedItem")]
        public CommandDefinitionThumbnailViewModel? SelectedCommand => SelectedItem as CommandDefinitionThumbnailViewModel;

        /// <summary>
        /// Any change of category reruns the search.
        /// </summary>
        private void OnCurrentCategoryChanged(object? sender, EventArgs e) => Search(true);

        /// <summary>
        /// The search runs on the thread pool. SearchInternal catches and logs its own exceptions,
        /// so the returned task is not awaited.
        /// </summary>
        protected override void Search(CancellationToken cancellationToken) => Task.Run(() => SearchInternal(cancellationToken), cancellationToken);

        private void SearchInternal(CancellationToken cancellationToken)
        {
            try
            {
                // The loading indicator is shown only while the navigator tree is being built on
                // the first search.
                ResultPanel.IsLoading = CategoryNavigator == null;

                if (CategoryNavigator == null)
                {
                    CategoryNavigator = AddDisposable(new CategoryNavigationViewModel(AddDisposable(CommandCategoryResultViewModel.CreateRoot(GetCommands(cancellationToken)))));
                    // Saved category history is restored only for command lists, not when creating
                    // cells.
                    if (_showCommands) CategoryNavigationHistory.LoadCategoryHistory(this);
                    AddDisposableEventHandler(e => CategoryNavigator.CurrentCategoryChanged += e, e => CategoryNavigator.CurrentCategoryChanged -= e, OnCurrentCategoryChanged);
                }

                // The current search text is written back into the shared state before matching.
                var searchText = _state.SearchText = SearchBar!.SearchText;

                var category = CategoryNavigator.CurrentCategory;
                if (!string.IsNullOrWhiteSpace(searchText))
                {
                    var searchWords = searchText.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (searchWords.Length == 1) searchWords[0] = searchText.Trim(' ');
                    // Every search word must appear, ignoring case under the current UI culture,
                    // within one single field: the caption, the parent category name or a
                    // description line. For example, "play music" matches the caption "Play music
                    // file" but not the caption "Play" paired with the description "music".
                    // ReallyUseful clones are skipped so each command appears only once.
                    var commands = GetCommands(cancellationToken).Where(c => c.Parent != CommandCategories.ReallyUseful && new[] { c.Caption, c.Parent.DisplayName }.Concat(c.DisplayDescription).Any(d => !string.IsNullOrWhiteSpace(d) && searchWords.All(w => CultureInfo.CurrentUICulture.CompareInfo.IndexOf(d, w, CompareOptions.IgnoreCase) != -1))).ToList();
                    NoSearchResults = commands.Count == 0;
                    ResultPanel.Add(cancellationToken, commands, true, false);
                }
                else if (category != null)
                {
                    _state.CategoryId = category.FullName;
                    // A null FullName marks the root, which is treated as the ReallyUseful
                    // category.
                    var categoryId = category.FullName ?? CommandCategories.ReallyUseful.ID;
                    var categories = new List<string>();
                    // At the root on a non-Unix platform while commands are shown, the
                    // ReallyUseful entries are not listed directly; only its child categories are
                    // listed. In every other case the category's own entries are included.
                    if (PlatformUtility.PlatformType == PlatformType.Unix || !_showCommands || category.FullName != null)
                    {
                        categories.Add(categoryId);
                    }
                    categories.AddRange(CommandCategories.All.Where(c => c.Parent != null && c.Parent.ID == categoryId).Select(c => c.ID));
                    // When _showCommands is false the category test is dropped, so each listed
                    // category id yields all included entries.
                    var results = categories.SelectMany(c => GetCommands(cancellationToken).Where(command => command.Parent.ID == c || !_showCommands)).Cast<SearchResultViewModelBase>().ToList();
                    // After the entries come the subcategory items from the current navigator
                    // node.
                    if (_showCommands) results.AddRange(CategoryNavigator.CurrentCategory!.Model);
                    ResultPanel.Add(cancellationToken, results, true, false);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown. The finally block still clears the loading
                // flag and updates the back button.
                Logger.Instance.Error("Failed to get command browser commands - " + ex);
            }
            finally
            {
                ResultPanel.IsLoading = false;
                UpdateBackCommandIsEnabled();
            }
        }


        private IEnumerable<CommandDefinitionThumbnailViewModel> GetCommands(CancellationToken cancellationToken)
        {
            // The filter is lazy and is evaluated again on each enumeration. Setting CategoryName
            // changes the thumbnails that CommandBrowserState caches and shares.
            var commands = _state.GetCommands(_context, _commandDefinitionProvider, cancellationToken).Where(c => IncludeCommand(c));
            foreach (var command in commands)
            {
                // When creating cells, a thumbnail whose parent category has a parent is grouped
                // under the grandparent's name. Otherwise it is grouped under its parent's name.
                command.CategoryName = (_showCommands || (command.Parent.Parent == null)) ? command.Parent.DisplayName : command.Parent.Parent.DisplayName;
            }
            return commands;
        }

        /// <summary>
        /// Any value that is not a CommandDefinition or an ISpecialCellInfo throws. So does any
        /// cell type other than Workspace, LiveCell or AutoContent.
        /// </summary>
        private bool IncludeCommand(CommandDefinitionThumbnailViewModel command)
        {
            if (command.Value is CommandDefinition)
            {
                if (!_showCommands) return false;
                if (_showOnlyGridCommands) return ((CommandDefinition)command.Value).IsValidGridCommand;
                if (_showOnlySwitchCommands) return ((CommandDefinition)command.Value).IsValidSwitchCommand;
                if (_showOnlyAutoRepeatableCommands) return ((CommandDefinition)command.Value).IsValidAutoRepeatCommand;
                return true;
            }

            if (command.Value is ISpecialCellInfo)
            {
                var cellType = ((ISpecialCellInfo)command.Value).Info.CellType;
                if (cellType == CellType.Workspace) return _showWorkspacesAndLiveCells;
                if (cellType == CellType.LiveCell) return _showWorkspacesAndLiveCells;
                if (cellType == CellType.AutoContent) return _showAutoContent;
                throw new NotImplementedException();
            }
            throw new NotImplementedException();
        }

        /// <summary>
        /// For a selected thumbnail, a next page exists only when the factory has an editor for
        /// that command and owner.
        /// </summary>
        public override bool HasNextPage => SelectedItem is CommandDefinitionThumbnailViewModel ? GetEditorFabricator(SelectedItem, _context.CommandListOwner) != null : base.HasNextPage;

        internal static Func<BrowserWindowViewModelBase, CommandEditingContext, BrowserTabViewModelBase>? GetEditorFabricator(SearchResultViewModelBase result, CommandListOwner commandListOwner) => result is CommandDefinitionThumbnailViewModel commandDefinition ? CommandEditorViewModelFactory.GetEditor(commandDefinition.Value, commandListOwner) : null;

        /// <summary>
        /// After moving to an editor page, this returns Cancel so the base class does not complete
        /// the choice.
        /// </summary>
        internal override Task<BrowserItemChosenResult> BrowserItemChosen(SearchResultViewModelBase result) => GoToNextPageIfNecessary(this, result, _context, AddDisposable) ? Task.FromResult(BrowserItemChosenResult.Cancel) : base.BrowserItemChosen(result);

        internal static bool GoToNextPageIfNecessary(BrowserTabViewModelBase viewModel, SearchResultViewModelBase result, CommandEditingContext context, Func<BrowserTabViewModelBase, BrowserTabViewModelBase> addDisposable)
        {
            var editorFabricator = GetEditorFabricator(result, context.CommandListOwner);
            if (editorFabricator != null)
            {
                // The new editor tab is registered through the caller's addDisposable before
                // navigation.
                viewModel.GoToPage(addDisposable(editorFabricator(viewModel.Window, context)), false);
                return true;
            }
            return false;
        }
    }
}
