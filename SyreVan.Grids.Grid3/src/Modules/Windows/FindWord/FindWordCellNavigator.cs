/*
 * Walks a find-word result route on screen, one cell at a time. It first resets the paging of the
 * first route cell's jump grid and shows that grid. Then, for each later route cell and finally
 * the result's own cell, it dims every other cell in that grid and blocks until a cell-triggered
 * command batch arrives. The BeforeCommandBatchExecute handler releases each wait, and it cancels
 * both the batch and the walk when a different cell is pressed. One shared instance holds the wait
 * event, the expected cell and the command-manager subscription, so a new NavigateCells call first
 * cancels the running one and then takes the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.FindWord.ViewModels;
using SyreVan.Services;
using SyreVan.Threading;
using CommandManager = SyreVan.Grids.Grid3.Modules.GridViewer.Commands.CommandManager;

namespace SyreVan.Grids.Grid3.Modules.Windows.FindWord
{
    public class FindWordCellNavigator
    {
        /// <summary>
        /// Set by OnBeforeCommandBatchExecuted, waited on and Reset in HighlightCellAndWait, and
        /// Reset at the start of each run so a stale signal cannot skip the first step.
        /// </summary>
        private readonly ManualResetEventSlim _resetEventSlim;
        private CommandManager _commandManager;
        /// <summary>
        /// The cell the user is expected to press; while non-null, a batch triggered by any other
        /// cell stops the walk.
        /// </summary>
        private CellViewModel _currentNavigationCell;
        /// <summary>
        /// Set by a wrong cell press or by a failing step; checked after each step and reported to
        /// the clear-selection callback.
        /// </summary>
        private bool _cancelNavigation;
        private Action<bool> _clearSelectionAction;
        private readonly object _lock;
        public CancellationTokenSource CancellationTokenSource { get; private set; }
        private static FindWordCellNavigator _instance;
        public static FindWordCellNavigator Instance => _instance ??= new FindWordCellNavigator();

        private FindWordCellNavigator()
        {
            _cancelNavigation = false;
            _resetEventSlim = new ManualResetEventSlim();
            _lock = new object();
        }

        public void NavigateCells(FindWordResultViewModel findWordResultViewModel, Action<GridViewModel> jumpToGridAction, CommandManager commandManager,
            Action<bool> clearSelectionAction = null)
        {
            // First-seen IsDimmedByShowMe value of every cell touched in this run, so the finally
            // block can put them back.
            var dimmedVisibilities = new Dictionary<CellViewModel, bool>();
            // Cleared before cancelling, so the superseded run's finally block, which still holds
            // the lock, finds no callback to invoke.
            _clearSelectionAction = null;
            // Cancelling the previous token wakes a run blocked in Wait; its
            // OperationCanceledException passes the filtered catch, its finally runs, and the lock
            // is freed for this run.
            CancellationTokenSource?.Cancel();
            lock (_lock)
            {
                CancellationTokenSource = new CancellationTokenSource();
                var cancellationToken = CancellationTokenSource.Token;
                _clearSelectionAction = clearSelectionAction;
                try
                {
                    _resetEventSlim.Reset();
                    _cancelNavigation = false;
                    _currentNavigationCell = null;

                    UnSubscribeFromCommandManagerEvents();
                    _commandManager = commandManager;
                    _commandManager.BeforeCommandBatchExecute += OnBeforeCommandBatchExecuted;

                    // The first route entry is only used to reset paging and show its jump grid;
                    // it is never highlighted.
                    var homeGridCell = findWordResultViewModel.Route.FirstOrDefault();
                    if (homeGridCell != null)
                    {
                        foreach (var paginator in homeGridCell.JumpToGrid.Value.AutoContentPaginators)
                        {
                            if (paginator.Source.Indexing == Storage.PlugIns.Framework.AutoContentIndexing.Alphabetical && GridSearcher.IsGridUsingIndexPage(homeGridCell.JumpToGrid.Value))
                            {
                                paginator.GoToPage(Storage.PlugIns.AutoContent.AutoContentPageDirection.Last);
                            }
                            else
                            {
                                paginator.GoToPage(Storage.PlugIns.AutoContent.AutoContentPageDirection.First);
                            }
                        }

                        ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() =>
                        {
                            jumpToGridAction(homeGridCell.JumpToGrid.Value);
                        }, true, InvokePriority.Normal);
                    }

                    // For a route home, A, B: A is shown with B as next, then B with nothing next,
                    // which falls back to the result's own cell.
                    var routeCells = new Queue<FindWordCellViewModel>(findWordResultViewModel.Route.Skip(1));
                    while (routeCells.Count > 0)
                    {
                        var currentHighlightCell = routeCells.Dequeue();
                        FindWordCellViewModel nextHighlightCell = null;
                        if (routeCells.Count > 0)
                            nextHighlightCell = routeCells.Peek();
                        _currentNavigationCell = currentHighlightCell.Cell;
                        HighlightCellAndWait(cancellationToken, findWordResultViewModel, dimmedVisibilities, currentHighlightCell, nextHighlightCell);

                        if (_cancelNavigation || cancellationToken.IsCancellationRequested)
                            break;
                    }

                    if (_cancelNavigation || cancellationToken.IsCancellationRequested)
                        return;

                    var targetCell = findWordResultViewModel.Model;
                    _currentNavigationCell = targetCell.Cell;
                    HighlightCellAndWait(cancellationToken, findWordResultViewModel, dimmedVisibilities, targetCell);
                }
                catch (Exception e) when (!(e is OperationCanceledException))
                {
                    Logger.Instance.InfoFormat("FindWordCellNavigator.NavigateCells: {0} ", e);
                    _cancelNavigation = true;
                }
                finally
                {
                    // Runs on success, failure and cancellation, so dimming, the subscription and
                    // the callback are always settled.
                    RestoreCellVisibilities(dimmedVisibilities);
                    UnSubscribeFromCommandManagerEvents();
                    ClearSelection(_cancelNavigation || cancellationToken.IsCancellationRequested);
                    _clearSelectionAction = null;
                    _currentNavigationCell = null;
                }
            }
        }

        public void ClearSelection(bool isCancelled = true)
        {
            _clearSelectionAction?.Invoke(isCancelled);
        }

        private void UnSubscribeFromCommandManagerEvents()
        {
            if (_commandManager == null)
                return;
            _commandManager.BeforeCommandBatchExecute -= OnBeforeCommandBatchExecuted;
            _commandManager = null;
        }

        /// <summary>
        /// Only cell-triggered batches count: they always release the waiting step, and a cell
        /// other than the expected one also cancels the batch and flags the walk to stop.
        /// </summary>
        private void OnBeforeCommandBatchExecuted(object sender, Grid3.Modules.GridViewer.Commands.CommandBatchCancelEventArgs e)
        {
            var trigger = e.CommandBatch.Trigger as CellViewModel;
            if (trigger != null)
            {
                if (_currentNavigationCell != null && trigger != _currentNavigationCell)
                {
                    _cancelNavigation = true;
                    e.Cancel = true;
                }

                _resetEventSlim.Set();
            }
        }

        /// <summary>
        /// When the next cell lies in another grid, that grid is dimmed around it before waiting.
        /// Afterwards, this grid's cells are cleared through ClearDimmedByShowMeWithoutNotify
        /// instead of being set back to their recorded values.
        /// </summary>
        private void HighlightCellAndWait(CancellationToken cancellationToken,
            FindWordResultViewModel findWordResultViewModel,
            Dictionary<CellViewModel, bool> restoreCellVisibilities, FindWordCellViewModel highlightCell,
            FindWordCellViewModel nextHighlightCell = null)
        {
            if (cancellationToken.IsCancellationRequested)
                return;
            DimOtherCells(restoreCellVisibilities, highlightCell, true);
            if (nextHighlightCell == null)
                nextHighlightCell = findWordResultViewModel.Model;
            var otherGridNav = nextHighlightCell.Cell.Grid != highlightCell.Cell.Grid;
            if (otherGridNav)
            {
                DimOtherCells(restoreCellVisibilities, nextHighlightCell, true);
            }
            // Throws OperationCanceledException when the token is cancelled; the Reset readies the
            // event for the next step.
            _resetEventSlim.Wait(cancellationToken);
            _resetEventSlim.Reset();
            DimOtherCells(restoreCellVisibilities, highlightCell, false, !otherGridNav);
        }

        /// <summary>
        /// Skips the cell at the highlighted row and column. Only the first value per cell is
        /// recorded: a cell that was false before the walk is recorded as false in step one, is
        /// left recorded in step two and is restored to false at the end. Undimming with
        /// notifications requires every cell to have been recorded by an earlier dimming pass.
        /// </summary>
        private void DimOtherCells(Dictionary<CellViewModel, bool> restoreCellVisibilities,
            FindWordCellViewModel highlightCell, bool highlight, bool notifyOfPropertyChange = true)
        {
            foreach (var cell in highlightCell.ParentGrid.Cells.Cast<CellViewModel>())
            {
                if (highlightCell.Cell.Row == cell.Row && highlightCell.Cell.Column == cell.Column)
                    continue;
                if (highlight)
                {
                    if (!restoreCellVisibilities.ContainsKey(cell))
                        restoreCellVisibilities.Add(cell, cell.IsDimmedByShowMe);
                    cell.IsDimmedByShowMe = true;
                }
                else
                {
                    if (!notifyOfPropertyChange)
                        cell.ClearDimmedByShowMeWithoutNotify();
                    else
                        cell.IsDimmedByShowMe = restoreCellVisibilities[cell];
                }
            }
        }

        private void RestoreCellVisibilities(Dictionary<CellViewModel, bool> restoreCellVisibilities)
        {
            foreach (var item in restoreCellVisibilities)
            {
                item.Key.IsDimmedByShowMe = item.Value;
            }
        }
    }
}
