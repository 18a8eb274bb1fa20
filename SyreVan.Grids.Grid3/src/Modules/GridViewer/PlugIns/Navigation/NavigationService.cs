/*
 * Keeps a stack of visited grids, each entry holding a grid name, its grid set and a self-closing
 * flag, and turns jump requests into grid changes. JumpToGrid, JumpToTarget and JumpBack update
 * the stack under one lock. ChangeGrid then records symbol-library impressions and either posts a
 * grid-set change to the UI thread or calls the grid-change callback, returning the target grid's
 * commands that were not already handled. SetNavigationCallbacks supplies those callbacks. A
 * bookmark marks a grid that a back jump unwinds to, and self-closing entries make AddSelfClosing
 * add a self-close command to command batches. Both the bookmark and the self-closing flags are
 * cleared when history moves into another grid set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.CommandEditor;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Services;
using SyreVan.Grids.Storage.Services.Telemetry;
using SyreVan.Threading;
using SyreVan.Grids.Storage.Grid3.Common.Extensions;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Navigation
{
    public class NavigationService
    {
        #region Events

        /// <summary>
        /// Raised with the requested bookmark state by SetBookmarked, after its lock has been
        /// released.
        /// </summary>
        public event EventHandler<bool> BookMarkChanged;
        public event EventHandler<bool> IsSelfClosingChanged;

        #endregion

        #region Private Attributes

        /// <summary>
        /// Supplies the current grid set's name, its home and keyboard grid names, grid existence
        /// checks and grid commands. By default it reads GridApp.CurrentGridSet.
        /// </summary>
        private readonly IGridSetInfoProvider _gridSetInfoProvider;
        /// <summary>
        /// The top of the stack is the current grid and the entry below it is the previous one.
        /// Every access takes _gridHistoryLock, and because Monitor locks are re-entrant, the
        /// helper methods can lock it again while it is already held.
        /// </summary>
        private readonly Stack<NavigationState> _gridHistory = new Stack<NavigationState>();
        private readonly object _gridHistoryLock = new object();

        /// <summary>
        /// Set only by SetNavigationCallbacks. If no grid-change callback is set, ChangeGrid uses
        /// an empty modification, and JumpToGridSet skips its call when no grid-set callback is
        /// set.
        /// </summary>
        private Func<string, CommandExecutionContext, CommandBatchModification> _changeGridCallback;
        private Func<GridSetItem, Task> _changeGridSetCallback;

        #endregion

        #region Public API

        /// <summary>
        /// Holds the bookmarked grid's name, or null when there is none. It is cleared when a push
        /// enters another grid set and whenever a back jump runs while a bookmark is set.
        /// </summary>
        public string BookedmarkedGrid { get; private set; }

        /// <summary>
        /// Null when the history is empty.
        /// </summary>
        public string CurrentGrid => GetCurrent()?.GridName;

        public NavigationService(IGridSetInfoProvider gridSetInfoProvider = null)
        {
            _gridSetInfoProvider = gridSetInfoProvider ?? new GridAppGridSetInfoProvider();
        }

        /// <summary>
        /// ToggleCommandUtility is given the current state (whether a bookmark exists) and
        /// SetBookmarked to apply the new one; turning it on bookmarks the grid that is current at
        /// that moment.
        /// </summary>
        public void ToggleBookmark(ToggleAction action)
        {
            ToggleCommandUtility.UpdateToggle(() => BookedmarkedGrid != null, SetBookmarked, action);
        }

        /// <summary>
        /// The current state is the top entry's flag, or false on empty history. Turning it off
        /// clears the flag on every entry, not only the current one.
        /// </summary>
        public void ToggleSelfClosing(ToggleAction action)
        {
            ToggleCommandUtility.UpdateToggle(() => GetCurrent()?.IsSelfClosing ?? false, SetSelfClosing, action);
        }

        public void SetNavigationCallbacks(Func<string, CommandExecutionContext, CommandBatchModification> changeGridCallback, Func<GridSetItem, Task> changeGridSetCallback)
        {
            _changeGridCallback = changeGridCallback;
            _changeGridSetCallback = changeGridSetCallback;
        }

        /// <summary>
        /// Makes sure the top entry belongs to the active grid set. On empty history, or when the
        /// top entry belongs to another set, it pushes the active set's home grid; for example, a
        /// top entry in set A while set B is active pushes B's home grid. A push across sets also
        /// clears the bookmark and every self-closing flag through AddHistoryState.
        /// </summary>
        public string GetValidCurrentGrid()
        {
            lock (_gridHistoryLock)
            {
                var currentState = GetCurrent();
                if (currentState == null || currentState.GridSetName != _gridSetInfoProvider.GridSetName)
                {
                    AddHistoryState(currentState = new NavigationState(_gridSetInfoProvider.HomeGridName, _gridSetInfoProvider.GridSetName));
                }

                return currentState.GridName;
            }
        }

        /// <summary>
        /// Expects the list in GetHistory's order, top first, and pushes it in reverse so the stack
        /// is rebuilt the same way: [C, B, A] pushes A, then B, then C, which leaves C current. No
        /// grid-set checks or bookmark changes are made.
        /// </summary>
        public void SetHistory(List<NavigationState> state)
        {
            lock (_gridHistoryLock)
            {
                _gridHistory.Clear();
                foreach (var item in state.AsEnumerable().Reverse())
                {
                    _gridHistory.Push(item);
                }
            }
        }

        /// <summary>
        /// Enumerating a stack runs from top to bottom, so index 0 is the current grid.
        /// </summary>
        public List<NavigationState> GetHistory()
        {
            lock (_gridHistoryLock)
            {
                return _gridHistory.ToList();
            }
        }

        public void ClearHistory()
        {
            lock (_gridHistoryLock)
            {
                _gridHistory.Clear();
            }
        }

        /// <summary>
        /// Does nothing when the target names the active grid set or no callback is set; a null
        /// gridSet is treated as a null name.
        /// </summary>
        public async Task JumpToGridSet(GridSetItem gridSet)
        {
            if (_gridSetInfoProvider.GridSetName != gridSet?.Name && _changeGridSetCallback != null)
            {
                await _changeGridSetCallback(gridSet);
            }
        }

        /// <summary>
        /// A null name, or a grid missing from the active set, returns an empty result without
        /// touching history, and so does jumping to the grid that is already current. When the
        /// target is the previous grid and the current grid is the only self-closing entry, it
        /// jumps back instead; A, then a picker, then a jump to A therefore pops the picker rather
        /// than stacking A again.
        /// </summary>
        public CommandExecutionResult JumpToGrid(string gridName, CommandExecutionContext context = null)
        {
            var targetState = new NavigationState(gridName, _gridSetInfoProvider.GridSetName);
            if (gridName == null || !_gridSetInfoProvider.GridExists(targetState))
            {
                return new CommandExecutionResult(null, null, null);
            }

            lock (_gridHistoryLock)
            {
                if (GetPrevious()?.GridName == gridName &&
                    GetCurrent().IsSelfClosing)
                {
                    // With more than one self-closing entry, control falls through to the normal
                    // push.
                    if (_gridHistory.Count(g => g.IsSelfClosing) == 1)
                    {
                        // If this is the previous grid, and we're self-closing, jump back instead of ping-ponging
                        return JumpToTarget(SpecialJumpTarget.Back, context: context, selfClosingJump: true);
                    }
                }
                if (CurrentGrid == gridName)
                {
                    return new CommandExecutionResult(null, null, null);
                }
                // The push happens inside the lock, and ChangeGrid runs outside it, so history
                // already shows the target whatever the callback does.
                AddHistoryState(targetState);
            }

            return ChangeGrid(targetState, context);
        }

        /// <summary>
        /// Back needs at least two entries, so the last entry is never popped by a back jump.
        /// Keyboard also needs a keyboard grid to be defined.
        /// </summary>
        public bool CanJumpToTarget(SpecialJumpTarget jumpTarget)
        {
            lock (_gridHistoryLock)
            {
                switch (jumpTarget)
                {
                    case SpecialJumpTarget.Home:
                        return CurrentGrid != _gridSetInfoProvider.HomeGridName;
                    case SpecialJumpTarget.Keyboard:
                        return !string.IsNullOrEmpty(_gridSetInfoProvider.KeyboardGridName) && CurrentGrid != _gridSetInfoProvider.KeyboardGridName;
                    case SpecialJumpTarget.Back:
                        return _gridHistory.Count > 1;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Home and Keyboard go through JumpToGrid, so its existence and same-grid checks apply. An
        /// unknown target returns null rather than an empty result.
        /// </summary>
        public CommandExecutionResult JumpToTarget(SpecialJumpTarget jumpTarget, CommandExecutionContext context = null, bool selfClosingJump = false)
        {
            switch (jumpTarget)
            {
                case SpecialJumpTarget.Home:
                    return JumpToGrid(_gridSetInfoProvider.HomeGridName, context);
                case SpecialJumpTarget.Keyboard:
                    return JumpToGrid(_gridSetInfoProvider.KeyboardGridName, context);
                case SpecialJumpTarget.Back:
                    return JumpBack(context, selfClosingJump);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Pops the current grid, then keeps popping to reach the bookmark or to clear out
        /// self-closing entries. Finally it skips entries whose grids no longer exist in the active
        /// set and changes to whatever entry is then on top.
        /// </summary>
        private CommandExecutionResult JumpBack(CommandExecutionContext context = null, bool selfClosingJump = false)
        {
            NavigationState target = null;

            lock (_gridHistoryLock)
            {
                if (!CanJumpToTarget(SpecialJumpTarget.Back))
                {
                    return new CommandExecutionResult(null, null, null);
                }
                if (context == null)
                {
                    // If there's no context, it's being force jumped (not from a command)
                    // so we don't want to switch gridsets, it's confusing/unpredictable
                    if (GetPrevious()?.GridSetName != _gridSetInfoProvider.GridSetName)
                    {
                        return new CommandExecutionResult(null, null, null);
                    }
                }

                // Pop the current grid
                _gridHistory.Pop();

                // If the bookmark is still in history, entries are popped until it is current or
                // only one entry remains, and the bookmark is cleared either way. For example,
                // history [D, C, B, A] (top first) with B bookmarked pops D, then C, and lands on
                // B.
                if (BookedmarkedGrid != null)
                {
                    if (_gridHistory.Any(h => h.GridName == BookedmarkedGrid))
                    {
                        while (CanJumpToTarget(SpecialJumpTarget.Back) && CurrentGrid != BookedmarkedGrid)
                        {
                            _gridHistory.Pop();
                        }
                    }
                    SetBookmarked(false);
                }
                else if (selfClosingJump)
                {
                    // If this was a grid we closed from, also pop all self-closing (i.e. symbol picker type) grids from the history
                    while (CanJumpToTarget(SpecialJumpTarget.Back) && _gridHistory.Any(g => g.IsSelfClosing))
                    {
                        // The loop stops only when no entry anywhere in history is self-closing or
                        // a single entry remains. It can therefore also pop grids that are not
                        // self-closing if they sit above the deepest self-closing one.
                        _gridHistory.Pop();
                    }
                }

                NavigationState back;
                // Drops entries whose grid no longer exists, but only while they belong to the
                // active set. An entry from another set stops the loop and becomes the target,
                // which ChangeGrid turns into a grid-set switch.
                while ((back = GetCurrent()) != null &&
                       !_gridSetInfoProvider.GridExists(back) &&
                       _gridSetInfoProvider.GridSetName == back.GridSetName)
                {
                    _gridHistory.Pop();
                }

                target = GetCurrent();
            }

            return ChangeGrid(target, context);
        }

        /// <summary>
        /// Adds a self-close command only when the batch is non-empty, no command forbids it and
        /// some history entry is self-closing; otherwise the original sequence is returned
        /// unchanged. The new command goes before any trailing prediction commands, so [Insert,
        /// Pred, Pred] becomes [Insert, SelfClose, Pred, Pred].
        /// </summary>
        public IEnumerable<Command> AddSelfClosing(IEnumerable<Command> commands)
        {
            bool add = false;
            if (commands.Any() && !commands.Any(c => c.CommandDefinition.PreventSelfClosing))
            {
                lock (_gridHistoryLock)
                {
                    add = _gridHistory.Any(g => g.IsSelfClosing);
                }
            }
            if (add)
            {
                var modified = commands.ToList();
                // Start searching backwards from the end to see if there are any piggybacked predictions on the end that we don't want to break.
                var selectionTerminationIndex = modified.Reverse<Command>().TakeWhile(c => PredictionCommandBatchModification.IsPredictionCommand(c, false)).Count();
                modified.Insert(modified.Count - selectionTerminationIndex, new Command(SelfCloseCommandDefinition.Instance));
                return modified;
            }

            return commands;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Null on empty history.
        /// </summary>
        private NavigationState GetCurrent()
        {
            lock (_gridHistoryLock)
            {
                return _gridHistory.Any() ? _gridHistory.Peek() : null;
            }
        }

        /// <summary>
        /// Second entry from the top, or null when there are fewer than two entries.
        /// </summary>
        private NavigationState GetPrevious()
        {
            lock (_gridHistoryLock)
            {
                return _gridHistory.Count > 1 ? _gridHistory.Skip(1).First() : null;
            }
        }

        /// <summary>
        /// Moving into a different grid set drops the bookmark and every self-closing flag before
        /// the push, while the first push onto an empty history changes neither. No event is raised
        /// here.
        /// </summary>
        private void AddHistoryState(NavigationState state)
        {
            lock (_gridHistoryLock)
            {
                if (_gridHistory.Any() && (_gridHistory.Peek().GridSetName != state.GridSetName))
                {
                    BookedmarkedGrid = null;
                    ClearSelfClosingFlags();
                }
                _gridHistory.Push(state);
            }
        }

        private void ClearSelfClosingFlags()
        {
            lock (_gridHistoryLock)
            {
                foreach (var entry in _gridHistory)
                {
                    entry.IsSelfClosing = false;
                }
            }
        }

        /// <summary>
        /// Bookmarks whatever grid is current. The event is raised after the lock is released.
        /// </summary>
        private void SetBookmarked(bool value)
        {
            lock (_gridHistoryLock)
            {
                BookedmarkedGrid = value ? CurrentGrid : null;
            }
            BookMarkChanged?.Invoke(this, value);
        }

        /// <summary>
        /// Turning it on marks only the top entry. Turning it off, or turning it on with an empty
        /// history, clears every entry's flag. The event carries the requested value in either
        /// case.
        /// </summary>
        private void SetSelfClosing(bool value)
        {
            lock (_gridHistoryLock)
            {
                if (value && _gridHistory.Any())
                {
                    _gridHistory.Peek().IsSelfClosing = true;
                }
                else
                {
                    ClearSelfClosingFlags();
                }
            }
            IsSelfClosingChanged?.Invoke(this, value);
        }

        /// <summary>
        /// Impressions are recorded only when the target lies in the grid set loaded in GridApp. A
        /// target in another set is posted to the UI thread and returns an empty result at once,
        /// and a target grid that no longer exists also returns an empty result.
        /// </summary>
        private CommandExecutionResult ChangeGrid(NavigationState target, CommandExecutionContext context)
        {
            var targetGridModel = GetGridModel(target);
            if (targetGridModel != null)
            {
                var activeLibraryKeys = targetGridModel.GetActiveLibraryKeys();
                ServiceContainer.GlobalInstance.GetService<IGridTelemetryService>().AggregateSymbolLibraryImpressions(activeLibraryKeys);
            }

            if (target.GridSetName != _gridSetInfoProvider.GridSetName)
            {
                // If the grid set itself is changing, it happens async and we just don't try to handle commands here, the new grid will handle anything up/down
                ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(async () => await _changeGridSetCallback?.Invoke(new GridSetItem(target.GridSetName)), true);
                return new CommandExecutionResult(null, null, null);
            }
            if (!_gridSetInfoProvider.GridExists(target))
            {
                return new CommandExecutionResult(null, null, null);
            }

            var targetGridCommands = _gridSetInfoProvider.GetGridCommands(target);

            // None isn't really blank - there's an invisible Jump Back command. It'll have no context when it's state synching, but all other jumps it will have context
            if ((context != null) &&
                !targetGridCommands.Any() &&
                GetNextJumpCommand(context, out Command nextJump))
            {
                // The first batch command runs here together with the rest of the batch, and the
                // result reports that jump as handled, so a chained jump passes through an empty
                // grid without the grid-change callback being called for it.
                var result = context.CommandManager.ExecuteCommand(nextJump, trigger: null, windowContent: context.GridViewer, cancellationToken: context.CancellationToken, accessMethod: context.AccessMethod, commandBatch: context.CommandBatch.Skip(1).ToList());
                return new CommandExecutionResult(result.GridCommands, new[] { nextJump }, null);
            }

            // Without a callback the modification is empty, so all of the target grid's commands
            // are returned.
            var modifications = _changeGridCallback?.Invoke(target.GridName, context) ?? new CommandBatchModification();

            // If the new grid has no commands, we don't have to transfer any commands back - all of the ones the original grid had were handled
            return new CommandExecutionResult(targetGridCommands.Except(modifications.HandledGridCommands), modifications.HandledBatchCommands, null);
        }

        /// <summary>
        /// Returns true when the batch's first command is a back, home, keyboard or jump-to-grid
        /// command, compared by definition instance. nextJump is set to that first command even
        /// when the method returns false.
        /// </summary>
        private static bool GetNextJumpCommand(CommandExecutionContext context, out Command nextJump)
        {
            nextJump = context?.CommandBatch?.FirstOrDefault()?.Command;
            var definition = nextJump?.CommandDefinition;
            return (ReferenceEquals(definition, JumpBackCommandDefinition.Instance) ||
                    ReferenceEquals(definition, JumpHomeCommandDefinition.Instance) ||
                    ReferenceEquals(definition, JumpToKeyboardGridCommandDefinition.Instance) ||
                    ReferenceEquals(definition, JumpToGridCommandDefinition.Instance));
        }

        /// <summary>
        /// Returns null unless the state's grid set is the one loaded in GridApp, so grids in any
        /// other set are never looked up.
        /// </summary>
        private static GridContainer GetGridModel(NavigationState state)
        {
            if (GridApp.CurrentGridSet?.Name != state.GridSetName)
            {
                return null;
            }

            return GridApp.CurrentGridSet?.Grids[state.GridName] ?? null;
        }

        #endregion

        #region Internal Classes

        /// <summary>
        /// Default provider that reads the grid set loaded in GridApp. GetGridCommands and
        /// GridExists both go through GetGridModel, so a grid counts as existing only within the
        /// loaded set.
        /// </summary>
        private class GridAppGridSetInfoProvider : IGridSetInfoProvider
        {
            #region IGridSetInfoProvider Implementation

            public CommandCollection GetGridCommands(NavigationState state)
            {
                return GetGridModel(state)?.Grid.Commands ?? null;
            }

            public bool GridExists(NavigationState state)
            {
                return GetGridModel(state) != null;
            }

            public string HomeGridName => GridApp.CurrentGridSet?.GetHomeGridOrDefault();
            public string KeyboardGridName => GridApp.CurrentGridSet?.GetKeyboardGrid();
            public string GridSetName => GridApp.CurrentGridSet?.Name;

            #endregion
        }

        #endregion
    }
}
