/*
 * Runs elimination scanning over the processor's targets. A stack records the narrowing path, and
 * its top is the current group. The first SelectGroup call pushes the filtered targets and
 * highlights their child groups. Each later call picks a child group: if it has several
 * switch-activatable targets it is pushed and highlighted, and if it has exactly one, that target
 * is activated and the scan resets. BackUpOneLevel pops one level, while Cancel and setting
 * Targets clear the stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Input.AuditoryFeedback;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Processors.Elimination
{
    /// <summary>
    /// Processor for elimination scanning.
    /// </summary>
    public class EliminationProcessor : ProcessorBase, IInputProcessor
    {
        #region Fields

        /// <summary>
        /// The bottom of the stack is the whole filtered target set, and each entry above it is a
        /// child group of the entry below.
        /// </summary>
        private readonly Stack<TargetCollection> _eliminationGroups = new Stack<TargetCollection>();
        private readonly EliminationMethod _eliminationMethod;
        private readonly IActivator _activator;
        private readonly bool _skipEmptyCells;

        #endregion Fields

        public override TargetCollection Targets
        {
            get
            {
                return base.Targets;
            }
            set
            {
                base.Targets = value;
                // The stacked groups hold targets from the old collection, so replacing the
                // targets clears the scan.
                ResetScan();
            }
        }

        private int ScanGroupCount
        {
            get
            {
                // This count matches the number of groups EliminationGrouper returns: four for
                // Directed and two for VH or HV.
                return this._eliminationMethod == EliminationMethod.Directed ? 4 : 2;
            }
        }

        #region Construction

        public EliminationProcessor(EliminationMethod eliminationMethod, Highlighter highlighter, IActivator activator, bool skipEmptyCells) : base(highlighter)
        {
            _eliminationMethod = eliminationMethod;
            _activator = activator;
            _skipEmptyCells = skipEmptyCells;
        }

        #endregion Construction

        #region Report targeting progress

        public void SelectGroup(int groupIndex)
        {
            TargetCollection initialScanGroup = FilterTargets();
            // With no targets the method returns before the index check, so a bad index is not
            // reported in that case.
            if (initialScanGroup == null || !initialScanGroup.Any()) return;
            if (groupIndex < 0 || groupIndex >= ScanGroupCount) throw new ArgumentOutOfRangeException("groupIndex");

            // The first selection only starts the scan. groupIndex is range-checked but otherwise
            // unused here.
            if (!_eliminationGroups.Any())
            {
                _eliminationGroups.Push(initialScanGroup);
                RefreshHighlight(initialScanGroup);
            }
            else if (_eliminationGroups.Any())
            {
                // The child groups come from the top of the stack, the same groups
                // RefreshHighlight numbered, so the index refers to what the user was shown.
                TargetCollection selectedGroup = EliminationGrouper.GetChildGroup(_eliminationGroups.Peek(), _eliminationMethod, groupIndex);

                // Only switch-activatable targets are counted. A group with none of them leaves
                // the stack unchanged and does nothing.
                var groupCount = selectedGroup.Count(t => t.IsActivatable(AccessDeviceType.Switch));
                if (groupCount > 1)
                {
                    _eliminationGroups.Push(selectedGroup);
                    RefreshHighlight(selectedGroup);
                }
                else if (groupCount == 1)
                {
                    _activator.Activate(selectedGroup.Single(t => t.IsActivatable(AccessDeviceType.Switch)), null, groupIndex);
                    ResetScan();
                }
            }
        }

        #endregion Report targeting progress

        #region Control targeting state

        private TargetCollection FilterTargets()
        {
            // With _skipEmptyCells the scan covers only switch-activatable targets. Otherwise it
            // covers all visible targets.
            return _skipEmptyCells ? ActivatableTargets(AccessDeviceType.Switch) : VisibleTargets();
        }

        private void ResetScan()
        {
            _eliminationGroups.Clear();
            RefreshHighlight(null);
        }

        public void Cancel()
        {
            ResetScan();
        }

        public void BackUpOneLevel()
        {
            if (_eliminationGroups.Any())
            {
                _eliminationGroups.Pop();
            }

            // Stack enumeration starts at the top, so FirstOrDefault returns the new current
            // group. When the stack is empty it returns null, which only clears the highlights.
            RefreshHighlight(_eliminationGroups.FirstOrDefault());
        }

        #endregion Control targeting state

        private void RefreshHighlight(TargetCollection currentGroup)
        {
            // Every highlight is cleared first so that nothing from the previous level remains.
            Highlighter.ClearHighlights(Targets.OfType<IHighlightable>());

            if (currentGroup != null)
            {
                TargetCollection targetsInCurrentGroup = new TargetCollection();
                TargetCollection[] childGroups = EliminationGrouper.GetChildGroups(currentGroup, _eliminationMethod);

                for (int groupIndex = 0; groupIndex < childGroups.Length; groupIndex++)
                {
                    TargetCollection group = childGroups[groupIndex];

                    if (group.Any())
                    {
                        // The spoken label uses the first target's language and numbers the groups
                        // from 1, so group index 0 is announced as "GROUP 1".
                        AudioDescription description = new AudioDescription(group.First().AudioDescription.Language, String.Format("GROUP {0}", (groupIndex + 1)));

                        // Only switch-activatable targets are highlighted. Every target in the
                        // group is still recorded as part of the current group, so it is not
                        // unhighlighted below.
                        var visibleGroup = group.Where(t => t.IsActivatable(AccessDeviceType.Switch)).OfType<IHighlightable>();

                        Highlighter.HighlightMany(visibleGroup, description, groupIndex, false, true);

                        // Keep track of the targets in the current group
                        foreach (var target in group)
                        {
                            targetsInCurrentGroup.Add(target);
                        }
                    }
                }

                // Remove any highlights from the targets that are not in the current group
                Highlighter.UnhighlightMany(Targets.Except(targetsInCurrentGroup).OfType<IHighlightable>());
            }
        }
    }
}
