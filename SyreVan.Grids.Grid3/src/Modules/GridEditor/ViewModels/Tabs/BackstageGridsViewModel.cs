/*
 * Backs the grid-list tab of the editor's file backstage. It keeps one thumbnail per grid in the
 * set, filters them by the search bar text on a background task, and keeps the selection in step
 * with the editor's current grid. Commands re-check whether they can run when SelectedItem
 * changes, and the home and keyboard commands also re-check when the grid set's matching name
 * changes. Delete, copy, rename and the set-home/keyboard commands never change the set
 * themselves: each returns an edit action to an EditActionCommand bound to the shared editing
 * context, usually an empty GridEditActionGroup when there is nothing to do. Copy and rename first
 * open a modal details window and build their actions from its result.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.FileTab.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridThumbnail.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Services;
using SyreVan.Translation;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Tabs
{
    public class BackstageGridsViewModel : BrowserTabViewModelBase
    {
        /// <summary>
        /// Thumbnail source for the set; it is registered with AddDisposable, so it is disposed
        /// with this view model.
        /// </summary>
        private readonly GridThumbnails _gridThumbnails;
        private readonly GridEditor.EditActions.GridEditingContext _editingContext;

        public GridEditorViewModelBase EditorViewModel { get; }

        public override string Name
        {
            get
            {
                // Non-desktop platforms label the tab "Grids"; desktop labels it "Grid set".
                if (PlatformUtility.PlatformType != PlatformType.Desktop)
                {
                    return StringTranslator.T("Grids", "Grid Editor", null, null);
                }
                else
                {
                    return StringTranslator.T("Grid set", "Grid Editor", null, null);
                }
            }
        }

        public GridViewer.ViewModels.GridSetViewModel GridSet => EditorViewModel.GridSet;

        /// <summary>
        /// With no selection the right side is null, so this is true only if HomeGridName is also
        /// null; SetHomeGrid separately returns an empty group when nothing is selected.
        /// </summary>
        private bool IsSelectedHomeGrid => GridSet.HomeGridName == SelectedGrid?.Model.Name;

        private bool IsSelectedKeyboardGrid => GridSet.KeyboardGridName == SelectedGrid?.Model.Name;

        /// <summary>
        /// Resolves the selected thumbnail to its grid in read mode by the model name, and returns
        /// null when nothing is selected.
        /// </summary>
        private GridViewModel GetSelectedGridViewModel()
        {
            if (SelectedGrid == null) return null;
            return GridSet.Grids.GetGrid(SelectedGrid.Model.Name, AccessMode.Read);
        }

        /// <summary>
        /// SelectedItem comes from the base tab; any selected item that is not a grid thumbnail
        /// counts as no selection.
        /// </summary>
        private GridThumbnailViewModel SelectedGrid => (SelectedItem as GridThumbnailViewModel);

        private bool HasSelectedGrid() => SelectedGrid != null;

        public BackstageGridsViewModel(GridEditorViewModelBase parentViewModel, GridEditor.EditActions.GridEditingContext editingContext)
            : base(null)
        {
            EditorViewModel = parentViewModel;
            _editingContext = editingContext;

            // Each thumbnail receives OpenGrid as its open callback, so activating a thumbnail
            // opens that thumbnail rather than the current selection.
            _gridThumbnails = AddDisposable(new GridThumbnails(GridSet, (g) => new GridThumbnailViewModel(g, GridSet, OpenGrid)));
            // Any change to the thumbnail collection re-runs the search, so the result panel
            // reflects grids being added or removed.
            AddDisposableEventHandler(
                h => _gridThumbnails.CollectionChanged += h,
                h => _gridThumbnails.CollectionChanged -= h,
                (s, e) => Search(true));

            // When the editor switches grid, the matching thumbnail is selected by name; if no
            // thumbnail matches, the selection is cleared to null.
            AddPropertyChangedEventHandler(() => parentViewModel.Grid, (s, grid)
                => SelectedItem = _gridThumbnails.GetThumbnails().FirstOrDefault(g => g.Model.Name == EditorViewModel.Grid.Name));

            // search bar
            SearchBar = new SearchBarViewModel(this, true, string.Empty);

            var pictures = CreateGroupedItems();
            // Results are grouped by each item's GroupName, ignoring case, so "Food" and "food"
            // fall into one group.
            pictures.SetGroupDescription(x => x.GroupName, StringComparison.OrdinalIgnoreCase);
        }

        public string HomeGridLabel { get; } = StringTranslator.T("Set as home", "Grid Editor");
        public string KeyboardGridLabel { get; } = StringTranslator.T("Set as keyboard", "Grid Editor");
        public string DeleteGridLabel { get; } = StringTranslator.T("Delete", "Grid Editor");
        public string RenameGridLabel { get; } = StringTranslator.T("Rename", "Grid Editor");
        public string CopyGridLabel { get; } = StringTranslator.T("Copy", "Grid Editor");

        /// <summary>
        /// Reads the search text on the calling thread before starting the task, so a later edit to
        /// the bar does not change this run; a newer search is expected to cancel this one through
        /// the token.
        /// </summary>
        protected override void Search(CancellationToken cancellationToken)
        {
            var searchText = SearchBar.SearchText;

            // The token goes to Task.Run and to ResultPanel.Add, so a cancelled search either
            // never starts or stops adding results.
            Task.Run(() =>
            {
                var filtered = _gridThumbnails.GetThumbnails().FilterBySearch(searchText);

                NoSearchResults = !filtered.Any();

                ResultPanel.Add(cancellationToken, filtered, GridThumbnailViewModel.LoadThumbnail, true, false);

            }, cancellationToken);
        }

        /// <summary>
        /// Passes the changed grids to the thumbnail source so only their images are regenerated.
        /// </summary>
        public void InvalidateThumbnails(IEnumerable<GridContainer> changedGrids)
        {
            _gridThumbnails.InvalidateThumbnails(changedGrids);
        }

        #region Commands

        private ICommand _openGridCommand;
        public ICommand OpenGridCommand
        {
            get
            {
                // Created lazily on first read, then cached; the notifier makes the command
                // re-query HasSelectedGrid whenever SelectedItem changes, and the notifier is
                // disposed with this view model.
                return _openGridCommand ??
                       (_openGridCommand = new DelegateCommand(() => OpenGrid(), HasSelectedGrid)
                           .WithNotifier(this, n => AddDisposable(n), x => x.SelectedItem));
            }
        }

        private ICommand _deleteGridCommand;
        public ICommand DeleteGridCommand
        {
            get
            {
                // The async delete producer runs inside the editing context, so the action it
                // returns is applied there rather than by this class.
                return _deleteGridCommand ??
                       (_deleteGridCommand = new EditActionCommand(_editingContext,
                             async() => await DeleteGrid(), HasSelectedGrid)
                           .WithNotifier(this, n => AddDisposable(n), x => x.SelectedItem));
            }
        }

        private ICommand _copyGridCommand;
        public ICommand CopyGridCommand
        {
            get
            {
                return _copyGridCommand ??
                       (_copyGridCommand = new EditActionCommand(_editingContext,
                        async () => await CopyGrid(), HasSelectedGrid)
                           .WithNotifier(this, n => AddDisposable(n), x => x.SelectedItem));
            }
        }

        private ICommand _renameGridCommand;
        public ICommand RenameGridCommand
        {
            get
            {
                return _renameGridCommand ??
                       (_renameGridCommand = new EditActionCommand(_editingContext,
                        async () => await RenameGrid(), HasSelectedGrid)
                           .WithNotifier(this, n => AddDisposable(n), x => x.SelectedItem));
            }
        }

        private ICommand _homeGridCommand;
        public ICommand HomeGridCommand
        {
            get
            {
                // Also watches GridSet.HomeGridName, so the command turns off as soon as the
                // selected grid becomes the home grid.
                return _homeGridCommand ??
                       (_homeGridCommand = new EditActionCommand(_editingContext,
                        SetHomeGrid, () => !IsSelectedHomeGrid)
                        .WithNotifier(this, n => AddDisposable(n), x => x.SelectedItem)
                        .WithNotifier(GridSet, n => AddDisposable(n), x => x.HomeGridName));
            }
        }

        private ICommand _keyboardGridCommand;
        public ICommand KeyboardGridCommand
        {
            get
            {
                // Mirrors the home command for the keyboard grid, keyed on KeyboardGridName.
                return _keyboardGridCommand ??
                       (_keyboardGridCommand = new EditActionCommand(_editingContext,
                        SetKeyboardGrid, () => !IsSelectedKeyboardGrid)
                        .WithNotifier(this, n => AddDisposable(n), x => x.SelectedItem)
                        .WithNotifier(GridSet, n => AddDisposable(n), x => x.KeyboardGridName));
            }
        }
        #endregion

        /// <summary>
        /// Called with no argument by OpenGridCommand and with a thumbnail by that thumbnail's
        /// callback; it jumps by Caption, not Model.Name, then closes the file tab so the grid is
        /// visible.
        /// </summary>
        private void OpenGrid(GridThumbnailViewModel target = null)
        {
            var grid = target ?? SelectedGrid;
            if (grid != null)
            {
                GridApp.Navigation.JumpToGrid(grid.Caption);
                EditorViewModel.FileTab.IsOpen = false;
            }
        }

        /// <summary>
        /// Builds the delete as a group: it asks for confirmation, warns about incoming jumps and
        /// the keyboard grid, adds the delete, lets the user remove grids left orphaned, and resets
        /// the keyboard grid if needed.
        /// </summary>
        private async Task<EditAction<IGridViewModel>> DeleteGrid()
        {
            var editActionGroup = new GridEditActionGroup();

            if (SelectedGrid == null) return editActionGroup;

            // The home grid is refused outright, and in this case null is returned instead of an
            // empty group.
            if (SelectedGrid.Model.Name == GridSet.HomeGridName)
            {
                await MessageBoxUtility.ShowAsync(StringTranslator.T("The home grid cannot be deleted.", "Grid Editor Prompts"),
                                                                      StringTranslator.T("Delete Grid", "Grid Editor"),
                                                                      PlatformMessageBoxButton.OK,
                                                                      PlatformMessageBoxResult.None);
                return null;
            }
            var selectedGrid = GridSet.Grids.GetGrid(SelectedGrid.Model.Name, AccessMode.Read);

            // Collects every grid with a jump to this one; the count decides which warning text is
            // used below.
            var gridsThatJumpToThisGrid = JumpingGridHelper.GetGridsThatJumpTo(selectedGrid, AccessMode.Read).ToList();

            string confirmationText = "";

            // The keyboard warning is placed first, followed by a blank line, before the jump or
            // plain confirmation text.
            if (selectedGrid.IsKeyboardGrid)
            {
                confirmationText = StringTranslator.T("Are you sure you want to delete the current keyboard grid?", "Grid Editor Prompts") + Environment.NewLine + Environment.NewLine;
            }

            if (gridsThatJumpToThisGrid.Any())
            {
                if (gridsThatJumpToThisGrid.Count == 1)
                {
                    confirmationText += string.Format(StringTranslator.T("There is a jump from \"{0}\" to \"{1}\".", "Grid Editor Prompts"),
                        gridsThatJumpToThisGrid[0].Name, selectedGrid.Name);
                }
                else if (gridsThatJumpToThisGrid.Count == 2)
                {
                    confirmationText += string.Format(StringTranslator.T("There are jumps from \"{0}\" and \"{1}\" to \"{2}\".", "Grid Editor Prompts"),
                        gridsThatJumpToThisGrid[0].Name, gridsThatJumpToThisGrid[1].Name, selectedGrid.Name);
                }
                else if (gridsThatJumpToThisGrid.Count == 3)
                {
                    confirmationText += string.Format(StringTranslator.T("There are jumps from \"{0}\", \"{1}\" and \"{2}\" to \"{3}\".", "Grid Editor Prompts"),
                        gridsThatJumpToThisGrid[0].Name, gridsThatJumpToThisGrid[1].Name, gridsThatJumpToThisGrid[2].Name, selectedGrid.Name);
                }
                else
                {
                    // Four or more sources name only the first two and count the rest; for
                    // example, with 5 sources this names A and B and reports 3 other grids.
                    confirmationText += string.Format(StringTranslator.T("There are jumps from \"{0}\", \"{1}\" and \"{2}\" other grids to \"{3}\".", "Grid Editor Prompts"),
                        gridsThatJumpToThisGrid[0].Name, gridsThatJumpToThisGrid[1].Name, gridsThatJumpToThisGrid.Count - 2, selectedGrid.Name);
                }
                confirmationText += Environment.NewLine + Environment.NewLine + StringTranslator.T("If you delete this grid, jumps to this grid will no longer work. Do you wish to continue?", "Grid Editor Prompts");
            }
            else
            {
                confirmationText += string.Format(StringTranslator.T("This will delete the grid \"{0}\". Are you sure you want to continue?", "Grid Editor Prompts"), selectedGrid.Name);
            }

            // Any answer other than Yes, including dismissing the box, which defaults to No,
            // returns the still-empty group, so nothing is deleted.
            if ((await MessageBoxUtility.ShowAsync(confirmationText,
                                                   StringTranslator.T("Delete Grid", "Grid Editor"),
                                                   PlatformMessageBoxButton.YesNo,
                                                   PlatformMessageBoxResult.No)) != PlatformMessageBoxResult.Yes) // default to No results in cancel!
            {
                return editActionGroup;
            }

            
            // The delete is added before the orphan prompt so that any orphan deletions the prompt
            // adds follow it in the same undoable group.
            editActionGroup.Add(new DeleteGridAction(GridSet, selectedGrid));

            await JumpingGridHelper.PromptDeleteOrphanedGrids(selectedGrid.Cells, GridSet, editActionGroup);

            if (selectedGrid.IsKeyboardGrid)
            {
                // Clears the keyboard grid name, because the grid it pointed to is being deleted.
                editActionGroup.Add(new SetKeyboardGridEditAction(null));
            }

            return editActionGroup;
        }

        /// <summary>
        /// A null result from the copy window means the user cancelled, which yields an empty
        /// group; otherwise the new grid is created, opened and the file tab closed once the action
        /// runs.
        /// </summary>
        private async Task<EditAction<IGridViewModel>> CopyGrid()
        {
            var gridViewModel = GetSelectedGridViewModel();

            if (gridViewModel != null)
            {
                var copyGridResult = await ShowCopyGridBrowser(gridViewModel, GridDetailsType.Copy);

                if (copyGridResult != null)
                {
                    return new CreateGridAction(copyGridResult, GridSet.Grids, (g) =>
                    {
                        GridApp.Navigation.JumpToGrid(g);
                        EditorViewModel.FileTab.IsOpen = false;
                    });
                }
            }

            return new GridEditActionGroup();
        }

        /// <summary>
        /// Synchronous producers, unlike the dialog-based ones above.
        /// </summary>
        private EditAction<IGridViewModel> SetHomeGrid() 
        {
            if (SelectedGrid == null) return new GridEditActionGroup();

            return new SetHomeGridEditAction(SelectedGrid.Model.Name);
        }

        private EditAction<IGridViewModel> SetKeyboardGrid()
        {
            if (SelectedGrid == null) return new GridEditActionGroup();

            return new SetKeyboardGridEditAction(SelectedGrid.Model.Name);
        }

        /// <summary>
        /// Public so a specific grid can be renamed from elsewhere. A rename is a chain of actions:
        /// create a copy under the new name, carry over the home and keyboard roles, delete the
        /// original, then point jumps at the new name.
        /// </summary>
        public async Task<EditAction<IGridViewModel>> RenameGrid(GridViewModel targetGrid = null)
        {
            var gridViewModel = targetGrid ?? GetSelectedGridViewModel();

            if (gridViewModel == null) return new GridEditActionGroup();

            var renameGridResult =  await ShowCopyGridBrowser(gridViewModel, GridDetailsType.Rename);

            // Cancelling the dialog or keeping the same name gives an empty group, so no action is
            // applied.
            if (renameGridResult != null && renameGridResult.NewName != gridViewModel.Name)
            {
                var editActionList = new List<GridEditAction>();

                editActionList.Add(new CreateGridAction(renameGridResult, GridSet.Grids, (g) =>
                {
                    // Moves the editor only when the renamed grid is the one currently open in the
                    // editor; renaming another grid leaves the view where it is.
                    if (EditorViewModel.Grid == gridViewModel)
                    {
                        GridApp.Navigation.JumpToGrid(g);
                    }
                }));

                if (gridViewModel.IsHomeGrid)
                {
                    editActionList.Add(new SetHomeGridEditAction(renameGridResult.NewName));
                }

                if (gridViewModel.IsKeyboardGrid)
                {
                    editActionList.Add(new SetKeyboardGridEditAction(renameGridResult.NewName));
                }

                // The original is deleted only after the copy and the role changes are queued, so
                // the set never lacks the home or keyboard grid between steps.
                editActionList.Add(new DeleteGridAction(GridSet, gridViewModel));

                // Jumps are rewritten last, to the new name, after the new grid exists.
                editActionList.Add(new ChangeJumpsEditAction(GridSet, gridViewModel, renameGridResult.NewName));

                return new GridEditActionGroup(editActionList);
            }

            return new GridEditActionGroup();
        }

        /// <summary>
        /// Shared by copy and rename; only the details type changes the tab's behaviour. The result
        /// object starts from the grid's model and is filled in by the details tab.
        /// </summary>
        private async Task<GridBrowserCopyGridResult> ShowCopyGridBrowser(GridViewModel gridViewModel, GridDetailsType details)
        {
            using (var newGridResult = new GridBrowserCopyGridResult(gridViewModel.Model))
            using (var viewModel = new SingleTabBrowserWindowViewModel(
                w => new NewGridDetailsTabViewModel(w, details, newGridResult, GridSet, null),
                "\\Resources\\WindowIcons\\grid3.png", null, null))
            {
                // Awaits the modal window, owned by the editor's parent, until it closes.
                await ServiceContainer.GlobalInstance.GetService<IWindowManager>()
                    .ShowSingleTabBrowserWindowAsync(viewModel, EditorViewModel.Parent, null, false);
                // Callers treat a null DialogResult as cancellation.
                return (GridBrowserCopyGridResult)viewModel.DialogResult;
            }
        }
    }
}
