/*
 * Drives group scanning over a grid's targets using a stack of scan levels, where each level steps
 * through the child groups of one node in a scan tree. Advance moves through the groups of the
 * current level. Accept either descends into a group or activates a leaf, and BackUpOneLevel or
 * Cancel climbs back out. The stack is built lazily on the first read of CurrentScanLevel. It is
 * set back to null when a scan runs out, a leaf is accepted, the scan is cancelled or Targets
 * changes, so the next read rebuilds it from the root. Stack access is guarded by _scanLevelLock,
 * and listeners learn of direction changes and activations through the two events.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.Processors.GroupScanning.ScanGrouping;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Targets.ViewModels;
using SyreVan.Grids.Input.Util;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Input.Processors.GroupScanning
{
    public class GroupScanningProcessor : ProcessorBase, IGroupScanningProcessor
    {
        private readonly bool _startScanAutomatically;
        private readonly bool _skipEmptyCells;
        private readonly bool _canOverscan;
        private readonly int _maximumScans;
        private readonly IActivator _activator;
        private readonly AccessDeviceType _accessType;
        private readonly ICommandRepeater _commandRepeater;
        private readonly GroupScanningAccessMethod _groupScanningAccessMethod;
        /// <summary>
        /// Holds the count of activatable targets from the last accepted Targets value, so the
        /// setter can tell an unchanged grid from one where only activatability changed.
        /// </summary>
        private int _activatableTargets;

        public event EventHandler<ValueEventArgs<ScanDirection>> ScanDirectionChanged;
        public event EventHandler<ActivatedTargetEventArgs> TargetActivated;

        public ScanGrouping.ScanGrouperCollection ScanGroupers { get; }

        #region Methods
        public GroupScanningProcessor(GroupScanningAccessMethod groupScanningAccessMethod, CancelScanViewModel cancelScanViewModel, ICommandRepeater commandRepeater, IActivator activator, Highlighter highlighter)
            : base(highlighter)
        {
            // True only when IsAutoScan is off, the accept method isn't Hover and
            // StartNextScanAutomatically is set. If any one of these fails, a new Targets value
            // waits for an explicit Advance.
            _startScanAutomatically = !groupScanningAccessMethod.ScanningAccessSettings.IsAutoScan
                && groupScanningAccessMethod.ScanningAccessSettings.AcceptScanMethodType != AcceptScanType.Hover
                && groupScanningAccessMethod.ScanningAccessSettings.StartNextScanAutomatically;

            _skipEmptyCells = groupScanningAccessMethod.CellFilterType == CellFilterType.AccessOnlyPopulatedCells;
            _canOverscan = groupScanningAccessMethod.ScanningAccessSettings.IsOverscanEnabled;
            _maximumScans = groupScanningAccessMethod.MaximumScans;
            _activator = activator;
            _accessType = groupScanningAccessMethod.DeviceType;
            _commandRepeater = commandRepeater;

            // The flag passed to the grouper collection is true only for the
            // ScanTillAcceptMethodActivator cancel type.
            ScanGroupers = new ScanGrouperCollection(
                cancelScanViewModel,
                highlighter,
                groupScanningAccessMethod.CancelScanMethodType == CancelScanType.ScanTillAcceptMethodActivator);

            _groupScanningAccessMethod = groupScanningAccessMethod;
        }

        private readonly object _scanLevelLock = new object();
        /// <summary>
        /// The top of the stack is the level being scanned, and the entries below it are the levels
        /// Accept descended from. Null means no scan tree has been built yet.
        /// </summary>
        private Stack<ScanLevel> _scanLevelStack;

        private ScanLevel CurrentScanLevel
        {
            get
            {
                lock (_scanLevelLock)
                {
                    // create new scan level stack if null
                    if (_scanLevelStack == null)
                    {
                        var availableTargets = VisibleTargets();

                        // When empty cells are skipped, every target first loses this device's
                        // highlight priority, and then only activatable targets enter the tree.
                        if (_skipEmptyCells)
                        {
                            // Unhighlight unactivatable targets
                            foreach (var highlightable in this.Targets.OfType<IHighlightable>())
                            {
                                highlightable.SetUnHighlight(AccessDeviceHighlightPriority.ToPriority(_accessType), false);
                            }

                            availableTargets = new TargetCollection(availableTargets.Where(t => t.IsActivatable(_accessType)));
                        }

                        // Returning before the stack is created means the next read tries again,
                        // so a grid with no usable targets never gets a stack.
                        if (!availableTargets.Any())
                            return null;

                        _scanLevelStack = new Stack<ScanLevel>();

                        // PushNewLevel reads CurrentScanLevel again. This works because the stack
                        // is now non-null and the lock is re-entrant on the same thread, so the
                        // inner read just peeks the new root level.
                        PushNewLevel(new ScanGroupTree(ScanGroupers, Highlighter, _activator, availableTargets).RootGroup);
                    }

                    // return current scan level
                    return _scanLevelStack.Any() ? _scanLevelStack.Peek() : null;
                }
            }
        }

        public bool IsGroupAvailable
        {
            get
            {
                lock (_scanLevelLock)
                {
                    // Unlike CurrentScanLevel, this never builds the stack, so it reports false
                    // until something has read CurrentScanLevel.
                    return _scanLevelStack != null && _scanLevelStack.Any();
                }
            }
        }

        public IScanGroup CurrentScanGroup => CurrentScanLevel?.CurrentScanGroup;

        public IScanGroup NextScanGroup => CurrentScanLevel?.NextScanGroup;

        /// <summary>
        /// Reading this can build the stack as a side effect. A level whose enumerator hasn't moved
        /// yet has no current group, so it still reads false.
        /// </summary>
        public bool IsScanning => CurrentScanLevel != null && CurrentScanGroup != null;

        public override TargetCollection Targets
        {
            get => base.Targets;
            set
            {
                // Returns early when the same targets arrive in the same order with the same
                // activatable count, so reassigning an unchanged grid keeps the scan position. A
                // change in activatability alone still forces a reset.
                var activatableTargetsCount = value != null ? value.Count(t => t.IsActivatable(_accessType)) : 0;
                if (value != null && base.Targets != null && base.Targets.SequenceEqual(value) && activatableTargetsCount == _activatableTargets)
                    return;

                base.Targets = value;
                _activatableTargets = activatableTargetsCount;

                lock (_scanLevelLock)
                {
                    // Any real change discards the whole scan tree. With automatic start, Advance
                    // runs inside the lock, rebuilds the tree and moves to the first group.
                    _scanLevelStack = null;
                    if (_startScanAutomatically)
                        Advance();
                }
            }
        }

        #endregion


        #region Advance
        public bool IsAdvanceAvailable => this.Targets.Any();

        public bool Advance()
        {
            // At a level that hasn't stepped yet, cells that can't be activated but were
            // highlighted as the upcoming group are cleared before the first step.
            if (_skipEmptyCells && CurrentScanLevel != null && CurrentScanLevel.CurrentScanGroup == null)
            {
                // Unhighlight unactivatable targets that may have been highlighted when they were the next group to scan
                var nonActivatableEmpytCells = this.Targets
                    .Where(t => !t.IsActivatable(_accessType) && t.UnhighlightDuringScan)
                    .OfType<IHighlightable>();
                Highlighter.UnhighlightMany(nonActivatableEmpytCells);
            }

            // Scan returns false once the level's enumerator runs out, which is bounded by
            // MaximumScans. The scan then ends completely: highlights are cleared and the stack is
            // dropped, so the next Advance starts again at the root.
            if (CurrentScanLevel == null || !CurrentScanLevel.Scan())
            {
                Highlighter.ClearHighlights(this.Targets.OfType<IHighlightable>());
                lock (_scanLevelLock)
                {
                    _scanLevelStack = null;
                }
                return false;
            }

            return true;
        }
        #endregion

        #region Accept
        public bool IsAcceptAvailable => CurrentScanGroup != null;

        /// <summary>
        /// True between the first Accept, which only reversed direction, and the second Accept,
        /// which really accepts.
        /// </summary>
        public bool Overscanning;

        public void Accept()
        {
            // When nothing is being scanned, Accept repeats the last commands instead of selecting
            // anything.
            if (_commandRepeater != null && !IsScanning)
            {
                _commandRepeater.RepeatLastCommands(_groupScanningAccessMethod);
                return;
            }

            // Overscan makes Accept a two-step action. For example, while scanning forward, the
            // first press switches to reverse and returns; the next press clears the flag and
            // falls through to accept whatever group is current by then.
            if (_canOverscan && IsScanning)
            {
                if (!Overscanning)
                {
                    Reverse();
                    Overscanning = true;
                    return;
                }
                else
                {
                    Overscanning = false;
                }
            }

            lock (_scanLevelLock)
            {
                if (_scanLevelStack == null || !IsAcceptAvailable)
                    return;

                // A group with children becomes a new level, so the next Advance steps through its
                // child groups, and TargetActivated(true) fires straight away.
                if (!CurrentScanGroup.IsLeafNode)
                {
                    CurrentScanGroup.Activate(() => { });
                    PushNewLevel(CurrentScanGroup);
                    OnTargetActivated(new ActivatedTargetEventArgs(true));
                }
                else
                {
                    Highlighter.ClearHighlights(this.Targets.OfType<IHighlightable>());
                    // For a leaf, TargetActivated(false) fires from the group's callback. The
                    // stack is dropped as soon as Activate returns, so the next scan starts at the
                    // root.
                    CurrentScanGroup.Activate(() => { OnTargetActivated(new ActivatedTargetEventArgs(false)); });
                    _scanLevelStack = null;
                }
            }
        }
        #endregion

        #region Cancel
        public void Cancel()
        {
            // Cancel leaves the processor at rest and announces Forward, the direction every new
            // level starts with.
            Overscanning = false;
            Highlighter.ClearHighlights(this.Targets.OfType<IHighlightable>());
            lock (_scanLevelLock)
            {
                _scanLevelStack = null;
            }
            OnScanDirectionChanged(new ValueEventArgs<ScanDirection>(ScanDirection.Forward));
        }
        #endregion


        #region Back Up

        public void BackUpOneLevel()
        {
            Overscanning = false;
            lock (_scanLevelLock)
            {
                if (_scanLevelStack == null || !_scanLevelStack.Any())
                    return;

                // The popped level's group is deselected first. The parent level then becomes
                // current, its direction is re-announced, its node's targets are unhighlighted and
                // its own group is selected again.
                if (CurrentScanGroup != null)
                    CurrentScanGroup.OnDeselected();

                _scanLevelStack.Pop();
                if (_scanLevelStack.Any())
                {
                    OnScanDirectionChanged(new ValueEventArgs<ScanDirection>(CurrentScanLevel.ScanDirection));
                    Highlighter.ClearHighlights(CurrentScanLevel.Node.UngroupedTargets.OfType<IHighlightable>());
                    CurrentScanGroup.OnSelected();
                }
                else
                {
                    // Backing out of the root level ends the scan through Cancel. Cancel can take
                    // the lock again because the lock is re-entrant.
                    Cancel();
                }
            }

        }
        #endregion

        public void Reverse()
        {
            if (!IsScanning)
                return;

            // Only the current level's direction flips. Ancestor levels keep theirs, and
            // BackUpOneLevel re-announces a parent's direction on return.
            CurrentScanLevel.ScanDirection = CurrentScanLevel.ScanDirection == ScanDirection.Forward ? ScanDirection.Reverse : ScanDirection.Forward;
            OnScanDirectionChanged(new ValueEventArgs<ScanDirection>(CurrentScanLevel.ScanDirection));
        }

        #region Private methods
        private void PushNewLevel(IScanGroup group)
        {
            _scanLevelStack.Push(new ScanLevel(group, _maximumScans));
            OnScanDirectionChanged(new ValueEventArgs<ScanDirection>(CurrentScanLevel.ScanDirection));
        }

        private void OnScanDirectionChanged(ValueEventArgs<ScanDirection> e)
        {
            ScanDirectionChanged?.Invoke(this, e);
        }

        private void OnTargetActivated(ActivatedTargetEventArgs e)
        {
            TargetActivated?.Invoke(this, e);
        }

        #endregion


        #region IAcceptProgressable
        public void ShowAcceptProgress(ProgressDisplayer progressDisplayer, double progress)
        {
            // Accept progress is always shown as Forward, whatever the level's direction.
            CurrentScanGroup?.ShowProgress(progressDisplayer, progress, ScanDirection.Forward);
        }

        public void RemoveAcceptProgress()
        {
            CurrentScanGroup?.RemoveProgress();
        }
        #endregion

        #region IAdvanceProgressable
        public void ShowAdvanceProgress(ProgressDisplayer progressDisplayer, double progress, ScanDirection direction)
        {
            if (progressDisplayer != null)
            {
                CurrentScanGroup?.ShowProgress(progressDisplayer, progress, direction);
            }
        }

        public void RemoveAdvanceProgress()
        {
            // Stack enumeration starts at the top, so FirstOrDefault is the current level. Unlike
            // CurrentScanLevel, this never builds a stack, so nothing happens when no scan exists.
            var currentLevel = _scanLevelStack?.FirstOrDefault();
            if (currentLevel == null)
                return;

            currentLevel.CurrentScanGroup?.RemoveProgress();
        }
        #endregion
    }

    /// <summary>
    /// TargetHasChildren is true when Accept entered a group with children, and false when a leaf
    /// was activated.
    /// </summary>
    public class ActivatedTargetEventArgs : EventArgs
    {
        public bool TargetHasChildren { get; private set; }

        public ActivatedTargetEventArgs(bool targetHasChildren)
        {
            this.TargetHasChildren = targetHasChildren;
        }
    }

    /// <summary>
    /// Pairs one node of the scan tree with an enumerator over its child groups, capped by
    /// maximumScans, and the direction it steps in.
    /// </summary>
    public class ScanLevel
    {
        private readonly IScanGroup _node;
        private readonly ScanGroupEnumerator _enumerator;

        public ScanLevel(IScanGroup node, int maximumScans)
        {
            _node = node;
            _enumerator = node.ChildGroups.GetScanningEnumerator(maximumScans);
            this.ScanDirection = ScanDirection.Forward;
        }

        public IScanGroup Node { get { return _node; } }

        public IScanGroup CurrentScanGroup { get { return _enumerator.Current; } }

        /// <summary>
        /// Peeks one step in the current direction without moving the enumerator.
        /// </summary>
        public IScanGroup NextScanGroup { get { return this.ScanDirection == ScanDirection.Forward ? _enumerator.PeekNext() : _enumerator.PeekPrevious(); } }
        public ScanDirection ScanDirection { get; set; }

        /// <summary>
        /// Steps once in the current direction and returns false when the enumerator runs out.
        /// </summary>
        public bool Scan()
        {
            return this.ScanDirection == ScanDirection.Forward ? _enumerator.MoveNext() : _enumerator.MovePrevious();
        }
    }
}
