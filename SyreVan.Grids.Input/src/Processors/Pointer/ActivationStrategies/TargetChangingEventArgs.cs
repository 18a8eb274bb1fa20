/*
 * Carries a proposed change of highlighted target, and lets handlers veto it or mark it as a
 * repeat.
 */
using System;
using SyreVan.Grids.Input.Targets;

namespace SyreVan.Grids.Input.Processors.Pointer.ActivationStrategies
{
    public class TargetChangingEventArgs : EventArgs
    {
        public ITarget OldTarget { get; }

        public ITarget NewTarget { get; }

        /// <summary>
        /// Compares references; two nulls count as unchanged.
        /// </summary>
        public bool HasTargetChanged => OldTarget != NewTarget;

        /// <summary>
        /// Set by handlers to refuse the change, either keeping the current target or clearing it.
        /// </summary>
        public CancelTargetChanging Cancel { get; set; }

        /// <summary>
        /// Set when a new highlight overlaps the last activated target and repeats are not allowed.
        /// </summary>
        public bool IsRepeat { get; set; }

        public bool IsPositionValid { get; set; }

        public TargetChangingEventArgs(ITarget oldTarget, ITarget newTarget, bool isPositionValid = true)
        {
            OldTarget = oldTarget;
            NewTarget = newTarget;
            IsPositionValid = isPositionValid;
        }
    }
}
