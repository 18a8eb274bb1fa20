/*
 * Selects when the pointer first goes down, through ClickActivationStrategyBase. Between press and
 * release the highlight is pinned: any change of target is marked KeepCurrent before the base
 * handling runs.
 */
using System;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Timers;

namespace SyreVan.Grids.Input.Processors.Pointer.ActivationStrategies
{
    /// <summary>
    /// Implementation of activation when the mouse first goes down
    /// </summary>
    public class OnTouchActivationStrategy : ClickActivationStrategyBase
    {
        /// <summary>
        /// True between OnDownInternal and OnUpInternal.
        /// </summary>
        private bool _down;

        public OnTouchActivationStrategy(
            IActivator activator,
            Func<ITarget> highlightedTargetCallback,
            IDurationTimer minimumTimeBetweenSelectionsTimer,
            bool isTouch)
            : base(
                activator,
                highlightedTargetCallback,
                minimumTimeBetweenSelectionsTimer,
                isTouch)
        {
        }

        public override void OnHighlightedTargetChanging(TargetChangingEventArgs e)
        {
            // Locks the highlight during a press so it stays on the pressed target.
            if (e.HasTargetChanged && _down)
                e.Cancel = CancelTargetChanging.KeepCurrent;
            base.OnHighlightedTargetChanging(e);
        }

        protected override void OnDownInternal()
        {
            // Does not call the base hook; only the pressed state is recorded.
            _down = true;
        }

        protected override void OnUpInternal(DateTime timestamp)
        {
            _down = false;
            // The flag is cleared before the base release handling runs.
            base.OnUpInternal(timestamp);
        }
    }
}
