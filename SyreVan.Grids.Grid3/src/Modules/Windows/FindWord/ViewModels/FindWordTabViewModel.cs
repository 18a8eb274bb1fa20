/*
 * Implements a find-word browser tab that searches a grid set breadth-first from its home grid for
 * cells matching the search text and streams the results, shortest routes first. The search
 * follows jump-to-grid cells level by level and temporarily applies word lists that a jump
 * carries. The user can then hide or reveal the matched cells. Each change is recorded against the
 * cell's starting visibility in a dictionary, and closing the window saves the grid set only if
 * some cell still differs from how it started. "Show Me" starts navigation to the selected result
 * on the thread pool and then closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using SyreVan.Annotations;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Framework.Services;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CellStyle;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.FindWord.ViewModels
{
    using WordList = SyreVan.Grids.Storage.Grid3.Grids.WordList;
    using Command = SyreVan.Grids.Storage.Grid3.Common.Command;
    /// <summary>
    /// Tab view model behind the find-word window; it owns the result commands, the visibility
    /// bookkeeping and the grid-set search.
    /// </summary>
    public class FindWordTabViewModel : BrowserTabViewModelBase
    {
        /// <summary>
        /// Supplies the grid set that is searched and saved, and the command manager used when
        /// navigating to a result.
        /// </summary>
        private readonly GridViewer.GridViewer _gridViewer;
        private ICommand _showMeCommand;
        private ICommand _hideRevealCommand;
        private ICommand _hideAllCommand;
        private ICommand _revealAllCommand;
        /// <summary>
        /// Button strip built in the constructor; its SelectedIsVisible flag is kept in step with
        /// the selected result by the setter below and by OnSelectedItemChanged.
        /// </summary>
        private readonly FindWordTabAdditionalButtonsViewModel _additionalButtons;
        /// <summary>
        /// Backing field for IsSaving, which is true only while the grid set is being saved during
        /// close.
        /// </summary>
        private bool _isSaving;

        public override string Name => StringTranslator.T("Find word", "Find Word Window");
        public override bool IsOKVisible => false;
        public override bool CanScroll => false;

        /// <summary>
        /// Raised before navigation starts and before the window is asked to close.
        /// </summary>
        public event EventHandler ShowMeClicked;

        /// <summary>
        /// Created on first access. The enabled state is re-evaluated whenever HasSelectedItem or
        /// SelectedIsVisible changes.
        /// </summary>
        public ICommand ShowMeCommand
        {
            get
            {
                return _showMeCommand ?? (_showMeCommand = new DelegateCommand(
                    async () =>
                    {
                        var vm = SelectedItem as FindWordResultViewModel;
                        if (vm != null)
                        {
                            ShowMeClicked?.Invoke(this, EventArgs.Empty);

                            // Navigation is started on the thread pool and not awaited, so the
                            // window close below proceeds without waiting for it; the constructor
                            // of a later tab cancels a run still in progress.
                            Task.Run(() => 
                            FindWordCellNavigator.Instance.NavigateCells(vm, g => GridApp.Navigation.JumpToGrid(g.Name, null), _gridViewer.CommandManager));

                            await Window.RequestCloseWindow();
                        }
                    },
                    () =>
                    {
                        // A result can be shown only when it and every cell on its route are
                        // visible.
                        return HasSelectedItem && SelectedTrailIsVisible;
                    }).WithNotifier(this, (x) => AddDisposable(x), x => x.HasSelectedItem, x => x.SelectedIsVisible));
            }
        }

        /// <summary>
        /// Toggles the selected result's visibility. It is enabled only for results whose source
        /// cell is not a word-list cell.
        /// </summary>
        public ICommand HideRevealCommand
        {
            get
            {
                return _hideRevealCommand ?? (_hideRevealCommand = new DelegateCommand(
                    () =>
                    {
                        SelectedIsVisible = !SelectedIsVisible;
                        // Toggling one cell can change whether all cells are visible, which drives
                        // Hide all and Reveal all.
                        NotifyOfPropertyChange(nameof(AreAllCellsVisible));
                    },
                    () =>
                    {
                        // HasSelectedItem is checked first, so IsSourceNotWordList never runs its
                        // cast and lookup with no selection.
                        return HasSelectedItem && IsSourceNotWordList;
                    })

                    .WithNotifier(this, (x) => AddDisposable(x),
                        x => x.HasSelectedItem));
            }
        }

        private bool IsSourceNotWordList => !IsSourceWordList((FindWordResultViewModel)SelectedItem);

        /// <summary>
        /// A result with no source cell is treated as not coming from a word list.
        /// </summary>
        public static bool IsSourceWordList(FindWordResultViewModel selectedItem)
        {
            var sourceCell = selectedItem.Model.Cell;
            if (sourceCell == null) return false;
            return sourceCell.Content.CellType == CellType.WordList;
        }

        /// <summary>
        /// Hides every result it can. It then warns the user if any result comes from a word-list
        /// cell, because SetCellVisibility leaves such cells unchanged.
        /// </summary>
        public ICommand HideAllCommand
        {
            get
            {
                return _hideAllCommand ?? (_hideAllCommand = new DelegateCommand(
                    async () =>
                    {
                        MakeAllCellsVisible(false);

                        var cannotHide = ResultPanel.Results.Cast<FindWordResultViewModel>().Any(x => IsSourceWordList(x));
                        if (cannotHide)
                        {
                            await MessageBoxUtility.ShowAsync(StringTranslator.T("Some words could not be hidden because they are in word lists.", "Find Word Window"));
                        }
                    },
                    () => 
                    {
                        // With an empty result list, AreAllCellsHidden is true (All over nothing),
                        // so this stays disabled until results exist.
                        return !AreAllCellsHidden;
                    }).WithNotifier(this, (x) => AddDisposable(x), x => x.HasSelectedItem, x => x.AreAllCellsVisible));
            }
        }

        /// <summary>
        /// Reveals every result. With no results, AreAllCellsVisible is true, so this is disabled
        /// as well.
        /// </summary>
        public ICommand RevealAllCommand
        {
            get
            {
                return _revealAllCommand ?? (_revealAllCommand = new DelegateCommand(
                    () =>
                    {
                        MakeAllCellsVisible(true);
                    },
                    () =>
                    {
                        return !AreAllCellsVisible;
                    }).WithNotifier(this, (x) => AddDisposable(x), x => x.HasSelectedItem, x => x.AreAllCellsVisible));
            }
        }

        /// <summary>
        /// The selected result goes through the SelectedIsVisible setter so the hide/reveal button
        /// and its change notification stay in step. Every other result is changed directly.
        /// </summary>
        private void MakeAllCellsVisible(bool visible)
        {
            foreach (FindWordResultViewModel res in ResultPanel.Results.Cast<FindWordResultViewModel>())
            {
                if (SelectedItem == res)
                {
                    SelectedIsVisible = visible;
                }
                else
                {
                    SetCellVisibility(visible, res);
                }
            }
            NotifyOfPropertyChange(nameof(AreAllCellsVisible));
        }

        /// <summary>
        /// WordList visibility counts as visible here, matching IsCellVisible.
        /// </summary>
        [DependsOn(nameof(SelectedIsVisible))]
        private bool AreAllCellsVisible => ResultPanel.Results.Cast<FindWordResultViewModel>().
            All(x => x.Model.CellVisibility == CellVisibility.Visible || x.Model.CellVisibility == CellVisibility.WordList);

        /// <summary>
        /// This is the exact complement per item of AreAllCellsVisible. The two can be true
        /// together only when there are no results.
        /// </summary>
        [DependsOn(nameof(SelectedIsVisible))]
        private bool AreAllCellsHidden => ResultPanel.Results.Cast<FindWordResultViewModel>().
            All(x => x.Model.CellVisibility != CellVisibility.Visible && x.Model.CellVisibility != CellVisibility.WordList);

        /// <summary>
        /// GenerateGuid on the parent grid is called for every result passed in, including ones
        /// whose visibility is then left alone.
        /// </summary>
        private void SetCellVisibility(bool visible, FindWordResultViewModel result)
        {
            result.Model.ParentGrid.Model.Grid.GenerateGuid();

            //Can't change visibility if in word list
            if (result.Model.Cell != null && result.Model.Cell.Content.CellType != CellType.WordList)
            {
                // Record the change before applying it, so the tracker can still read the cell's
                // current visibility.
                TrackVisibilityChanges(visible, result);

                result.Model.CellVisibility = visible ? CellVisibility.Visible : CellVisibility.Hidden;
            }
        }

        /// <summary>
        /// Keeps the dictionary limited to cells whose visibility now differs from where it
        /// started. Example: a visible cell is hidden, so (cell, true) is added; it is later
        /// revealed, visible equals the stored true, and the entry is removed. Setting a cell to
        /// the state it already has adds nothing.
        /// </summary>
        private void TrackVisibilityChanges(bool visible, FindWordResultViewModel result)
        {
            if (_trackVisibilityChanges.ContainsKey(result.Model.Cell))
            {
                if (_trackVisibilityChanges[result.Model.Cell] == visible)
                {
                    _trackVisibilityChanges.Remove(result.Model.Cell);
                }
            }
            else
            {
                if (visible != IsCellVisible(result.Model.Cell))
                {
                    _trackVisibilityChanges.Add(result.Model.Cell, IsCellVisible(result.Model.Cell));
                }
            }
        }

        /// <summary>
        /// Maps each changed cell to its visibility before the first change. A non-empty dictionary
        /// is what makes RequestCloseWindow save.
        /// </summary>
        private Dictionary<CellViewModel, bool> _trackVisibilityChanges = new Dictionary<CellViewModel, bool>();

        /// <summary>
        /// Shows no "no results" text until a search has actually run.
        /// </summary>
        public override string NoResultsText => ResultPanel.HasSearched ? base.NoResultsText : String.Empty;

        public FindWordTabViewModel(BrowserWindowViewModelBase window, GridViewer.GridViewer gridViewer) : base(window)
        {
            // The navigator is a shared instance, so a navigation still running from an earlier
            // Show Me is cancelled when a new tab is opened.
            if (FindWordCellNavigator.Instance.CancellationTokenSource != null)
            {
                FindWordCellNavigator.Instance.CancellationTokenSource.Cancel();
            }

            SearchBar = new SearchBarViewModel(this, false,
                String.Empty);

            _gridViewer = gridViewer;

            // Reading the command properties here creates the four commands, so they exist before
            // the view binds to them.
            _additionalButtons = new FindWordTabAdditionalButtonsViewModel();
            _additionalButtons.Add(StringTranslator.T("Show Me", "Find Word Window"), ShowMeCommand, false);
            _additionalButtons.AddHideRevealButton(HideRevealCommand);
            _additionalButtons.Add(StringTranslator.T("Hide all", "Find Word Window"), HideAllCommand, false);
            _additionalButtons.Add(StringTranslator.T("Reveal all", "Find Word Window"), RevealAllCommand, false);
        }

        public override ViewModelBase AdditionalButtons => _additionalButtons;


        public bool SelectedIsVisible
        {
            get
            {
                // A direct cast, unlike the setter's "as"; a null selection is handled below.
                var selected = (FindWordResultViewModel)SelectedItem;

                // A result with no cell counts as visible; no selection counts as not visible.
                return selected != null && (selected.Model.Cell == null || IsCellVisible(selected.Model.Cell));
            }
            set
            {
                var selected = SelectedItem as FindWordResultViewModel;

                if (selected != null)
                {
                    SetCellVisibility(value, selected);
                    // The button state takes the requested value even when SetCellVisibility left
                    // a word-list cell unchanged.
                    _additionalButtons.SelectedIsVisible = value;

                    NotifyOfPropertyChange(nameof(SelectedIsVisible));
                }
            }
        }

        public bool SelectedTrailIsVisible
        {
            get
            {
                var selected = (FindWordResultViewModel)SelectedItem;
                return IsAllTrailVisible(selected);
            }
        }

        /// <summary>
        /// True only when the result exists, its own cell is visible or absent, and every cell on
        /// its route is visible.
        /// </summary>
        public static bool IsAllTrailVisible(FindWordResultViewModel selectedFindWordResultViewModelItem)
        {
            var selected = selectedFindWordResultViewModelItem;
            if (selected != null)
            {
                if (selected.Model.Cell == null || IsCellVisible(selected.Model.Cell))
                {
                    return IsTrailVisible(selected);
                }
            }
            return false;
        }

        /// <summary>
        /// Route entries with a null Cell are skipped. A non-null result with an empty route counts
        /// as visible.
        /// </summary>
        public static bool IsTrailVisible(FindWordResultViewModel selectedFindWordResultViewModelItem)
        {
            var selected = selectedFindWordResultViewModelItem;

            if (selected != null)
            {
                foreach (var cellViewModel in selected.Route)
                {
                    if (cellViewModel.Cell != null)
                    {
                        if(!IsCellVisible(cellViewModel.Cell))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Cells shown through a word list count as visible alongside plainly visible ones.
        /// </summary>
        public static bool IsCellVisible(CellViewModel cell)
        {
            return cell.CellVisibility == CellVisibility.Visible || cell.CellVisibility == CellVisibility.WordList;
        }

        protected override void OnSelectedItemChanged()
        {
            var selected = (FindWordResultViewModel)SelectedItem;

            if (selected != null)
            {
                // The button state is synced before the base handler runs. With no selection, the
                // previous value is left in place.
                _additionalButtons.SelectedIsVisible = selected.Model.Cell == null || IsCellVisible(selected.Model.Cell);
            }

            base.OnSelectedItemChanged();
        }

        /// <summary>
        /// One result per batch. The static Search yields results lazily as the breadth-first walk
        /// reaches them.
        /// </summary>
        protected override int SearchResultBatchSize => 1;

        /// <summary>
        /// Runs the lazy static search on the thread pool and passes its enumerable to the result
        /// panel. The completion callback flags "no results" only when the search was not
        /// cancelled, and refreshes AreAllCellsVisible for the new result set.
        /// </summary>
        protected override void Search(CancellationToken cancellationToken)
        {
            ResultPanel.IsLoading = true;

            Task task = Task.Run(() => 
            {
                var results = Search(_gridViewer.GridSet, SearchBar.SearchText, cancellationToken);

                ResultPanel.Add(cancellationToken,
                    results,
                    false,
                    false,
                    () =>
                    {
                        if (Items.Count == 0 && !cancellationToken.IsCancellationRequested)
                        {
                            NoSearchResults = true;
                        }
                        NotifyOfPropertyChange(nameof(AreAllCellsVisible));
                    });
            }, cancellationToken);
        }

        /// <summary>
        /// Breadth-first walk from the home grid. Each entry in searchGrids is a route of cells
        /// ending in a jump to the grid to search next. Results are held back until the walk's
        /// depth reaches their route length. Example: on the first level depthCount is 1, so a
        /// home-grid result with a route of 1 is yielded at once, while one with a route of 3 waits
        /// until depthCount becomes 3.
        /// </summary>
        public static IEnumerable<FindWordResultViewModel> Search(GridSetViewModel gridSet, string searchText, CancellationToken cancellationToken)
        {
            var searched = new HashSet<GridViewModel>();
            var initializer = new FindWordCellViewModel(gridSet.Grids.GetGrid(gridSet.HomeGridName, AccessMode.ReadOnly),
                null, StringTranslator.T("Home", "Grid Editor"), new LibrarySymbol("[GRID3X]" + CommandCategories.Navigation.Symbol), CommandCategories.Navigation);

            
            var searchGrids = new List<GridRouteWithWordListInitializer>();

            searchGrids.Add(new GridRouteWithWordListInitializer(new List<FindWordCellViewModel>() { initializer }, null));

            int depthCount = 1;
            List<FindWordResultViewModel> holdLongRoutes = new List<FindWordResultViewModel>();

            while (searchGrids.Any() && !cancellationToken.IsCancellationRequested)
            {
                var newSearchGrids = new List<GridRouteWithWordListInitializer>();

                foreach (var searchGrid in searchGrids)
                {
                    if (cancellationToken.IsCancellationRequested) break;

                    var grid = searchGrid.Route.Last().JumpToGrid.Value;

                    // A grid already searched is searched again only when the route carries a
                    // word-list command, because the swapped-in word list can produce different
                    // matches.
                    if (searched.Contains(grid) && searchGrid.UpdateWordListCommand == null) continue;

                    searched.Add(grid);

                    WordList restoreWordList = null;
                    var gridCellCommands = new List<Tuple<Cell, Command>>();

                    try
                    {
                        // The grid's own word list is swapped out for the one the jump supplies.
                        // The finally block restores it, which also happens if the caller stops
                        // enumerating early and the iterator is disposed.
                        if (searchGrid.UpdateWordListCommand != null)
                        {
                            restoreWordList = grid.Model.Grid.WordList;
                            grid.Model.Grid.WordList = searchGrid.GetWordList();
                        }

                        GridSearcher gridSearcher = new GridSearcher(gridSet, searchText);
                        gridCellCommands = gridSearcher.GetCellCommandList(grid);

                        // Matches are ordered by route length, then by caption, within each grid.
                        foreach (FindWordResultViewModel res in gridSearcher.FindWriteWord(grid, searchGrid.Route, gridCellCommands, cancellationToken).OrderBy(x => x.Route.Count).ThenBy(x => x.Model.Content.CaptionAndImageContent.Caption))
                        {
                            if (cancellationToken.IsCancellationRequested) break;
                            if (res.Route.Count > depthCount)
                            {
                                holdLongRoutes.Add(res);
                            }
                            else
                            {
                                yield return res;
                            }
                        }

                    }
                    finally
                    {
                         if (restoreWordList != null)
                        {
                            grid.Model.Grid.WordList = restoreWordList;
                        }
                    }

                    // Only cells with a jump-to-grid command and no find-word command lead to the
                    // next level; all of such a cell's jump commands are followed.
                    var jumpCellCommands = new  List<Tuple<Cell, Command>>();

                    foreach(var cellcommand in gridCellCommands.GroupBy(x => x.Item1))
                    {
                        if (cellcommand.Any(x => x.Item2.CommandDefinition == JumpToGridCommandDefinition.Instance && cellcommand.All(y => y.Item2.CommandDefinition != FindWordCommandDefinition.Instance)))
                        {
                            jumpCellCommands.AddRange(cellcommand.Where(x => x.Item2.CommandDefinition == JumpToGridCommandDefinition.Instance));
                        }
                        if (cancellationToken.IsCancellationRequested) break;
                    }

                    // For each jump, the word-list command taken is the last word-list-changing
                    // command on the cell after its leading run of jump commands. It is null if
                    // there is none.
                    newSearchGrids.AddRange(jumpCellCommands.Select(jump => new
                    {
                        Jump = jump,
                        Words = jump.Item1.Content.Commands.
                            SkipWhile(x => x.CommandDefinition.IsJumpCommand).
                            Where(x => GridSearcher.IsWordListChangingCommand(x)).LastOrDefault()
                    })
                    .Select(jump =>
                    {
                        var jumpGridName = JumpToGridCommandDefinition.GetGridName(jump.Jump.Item2.Parameters);

                        // The target grid is wrapped in a Lazy, so it is fetched only when its
                        // Value is first read.
                        var lazyInitializer = new Lazy<GridViewModel>(() => gridSet.Grids.GetGrid(jumpGridName, AccessMode.ReadOnly));

                        // A jump to a grid name that the grid set does not contain yields a null
                        // initializer and is dropped by the Where below.
                        return new
                        {
                            Initializer = grid.GridSet.Grids.GridSet.Grids[jumpGridName] != null ? new FindWordCellViewModel(grid,
                            GridSearcher.GetCellViewModel(jump.Jump.Item1, grid), null, null, lazyInitializer) : null,
                            UpdateWordListCommand = jump.Words
                        };
                    })
                    .Where(x => x.Initializer != null)
                    .Select(init => new GridRouteWithWordListInitializer(searchGrid.Route.Concat(
                        new[]
                        { init.Initializer }).ToList(),
                        init.UpdateWordListCommand)));
                }

                // The level just built replaces the current one. The loop ends when a level adds
                // no new routes or the search is cancelled.
                searchGrids = newSearchGrids;

                depthCount++;
                // Iterating backwards lets RemoveAt run without shifting entries not yet visited.
                for (int i = holdLongRoutes.Count - 1; i >= 0; i--)
                {
                    if (holdLongRoutes[i].Route.Count <= depthCount)
                    {
                        yield return holdLongRoutes[i];
                        holdLongRoutes.RemoveAt(i);
                    }
                }
            }

            // Results still held when the walk ends (no more grids, or cancellation) are yielded
            // last, regardless of their depth.
            foreach (var longRoute in holdLongRoutes)
            {
                yield return longRoute;
            }
        }


        /// <summary>
        /// Builds a single-tab window whose only tab is a FindWordTabViewModel bound to the given
        /// viewer.
        /// </summary>
        public static SingleTabBrowserWindowViewModel CreateBrowserWindowViewModel(GridViewer.GridViewer gridViewer)
        {
            return new SingleTabBrowserWindowViewModel((w) => new FindWordTabViewModel(w, gridViewer), 
                @"\Resources\WindowIcons\grid3.png", null, StringTranslator.T("Close", "General"));
        }

        public override async Task<bool> RequestCloseWindow()
        {
            // A new search token is created before any saving starts.
            ResultPanel.CreateSearchToken(false);
            // Saves only if some cell still differs from its starting visibility. Hiding and then
            // revealing the same cell leaves the dictionary empty, so nothing is saved.
            if (_trackVisibilityChanges.Count > 0)
            {
                IsSaving = true;
                await Task.Run(async () =>
                {
                    await GridSetPersister.TrySaveGridSetWithRetry(_gridViewer.GridSet);
                });
                IsSaving = false;
            }
            // Cleared whether or not a save happened, so a later close does not save again for the
            // same changes.
            _trackVisibilityChanges.Clear();

            return await base.RequestCloseWindow();
        }

        /// <summary>
        /// Raises a change notification on every assignment. RequestCloseWindow sets it around the
        /// background save.
        /// </summary>
        public bool IsSaving
        {
            get { return _isSaving; }
            set
            {
                _isSaving = value;
                NotifyOfPropertyChange(nameof(IsSaving));
            }
        }
    }
}
