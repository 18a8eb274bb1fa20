/*
 * Shared base for click-style activation. It ignores down and up events until the base strategy is
 * ready, activates the highlighted target on release, and on touch devices blocks activation while
 * a finger stays down past the minimum time between selections.
 */
using System;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Timers;

namespace SyreVan.Grids.Input.Processors.Pointer.ActivationStrategies
{
    public abstract class ClickActivationStrategyBase : ScreenActivationStrategyBase
    {
        private readonly bool _isTouch;
        private bool _suppressTouch;

        protected ClickActivationStrategyBase(IActivator activator, Func<ITarget> highlightedTargetCallback,
            IDurationTimer minimumTimeBetweenSelectionsTimer, bool isTouch)
            : base(activator, highlightedTargetCallback, minimumTimeBetweenSelectionsTimer)
        {
            _isTouch = isTouch;
        }

        public sealed override void OnDown(DateTime timestamp)
        {
            base.OnDown(timestamp);

            // This calls base.CanActivate, not the override, so touch suppression never blocks the
            // down or up handling itself.
            if (!base.CanActivate())
            {
                return;
            }

            OnDownInternal();
        }

        protected virtual void OnDownInternal()
        { }

        public sealed override void OnUp(DateTime timestamp)
        {
            base.OnUp(timestamp);

            if (!base.CanActivate())
            {
                return;
            }

            // A release ends any touch suppression before the release is handled.
            _suppressTouch = false;

            OnUpInternal(timestamp);
        }

        protected virtual void OnUpInternal(DateTime timestamp)
        {
            var highlighted = HighlightedTarget;
            if (highlighted != null)
            {
                OnActivated(highlighted);
            }
        }

        protected override void OnMinimumTimeBetweenSelectionTimerExpired()
        {
            // If the timer expires while a touch is still held, suppression stays on until the
            // next up. Until then the overridden CanActivate reports false to callers.
            _suppressTouch = _isTouch && IsDown;

            base.OnMinimumTimeBetweenSelectionTimerExpired();
        }

        public override bool CanActivate()
        {
            return !_suppressTouch && base.CanActivate();
        }
    }
}
