/*
 * Gives the pointer activation strategies their shared core: pointer up and down state, the
 * current highlighted target read through a callback, and a minimum gap between selections.
 * Activating starts the minimum-time timer and then hands the target to the activator. While that
 * timer runs, CanActivate is false. When it completes, it is stopped and the expiry hook and event
 * fire.
 */
using System;
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Timers;

namespace SyreVan.Grids.Input.Processors.Pointer.ActivationStrategies
{
    public abstract class ScreenActivationStrategyBase : DisposableBase, IScreenActivationStrategy
    {
        private readonly IActivator _activator;
        private readonly Func<ITarget> _highlightedTargetCallback;
        /// <summary>
        /// Running means a selection happened too recently; its Completed handler is detached on
        /// disposal.
        /// </summary>
        private readonly IDurationTimer _minimumTimeBetweenSelectionsTimer;

        protected bool IsDown { get; private set; }

        public event EventHandler MinimumTimeBetweenSelectionTimerExpired;

        /// <summary>
        /// Read fresh on every access, so it can change between two reads.
        /// </summary>
        protected ITarget HighlightedTarget => _highlightedTargetCallback();

        protected ScreenActivationStrategyBase(
            IActivator activator,
            Func<ITarget> highlightedTargetCallback,
            IDurationTimer minimumTimeBetweenSelectionsTimer)
        {
            _activator = activator;
            _highlightedTargetCallback = highlightedTargetCallback;
            _minimumTimeBetweenSelectionsTimer = minimumTimeBetweenSelectionsTimer;

            AddDisposableEventHandler<EventHandler<TimerCompletedEventArgs>>(
                h => _minimumTimeBetweenSelectionsTimer.Completed += h,
                h => _minimumTimeBetweenSelectionsTimer.Completed -= h,
                OnMinimumTimeBetweenSelectionsTimerCompleted);
        }

        /// <summary>
        /// The timer starts before activation, so CanActivate is already false during the activator
        /// call.
        /// </summary>
        protected void OnActivated(ITarget target)
        {
            _minimumTimeBetweenSelectionsTimer.Start();
            _activator.Activate(target);
        }

        private void OnMinimumTimeBetweenSelectionsTimerCompleted(object sender, TimerCompletedEventArgs e)
        {
            // Stopped first, so CanActivate can be true in the expiry handlers.
            _minimumTimeBetweenSelectionsTimer.Stop();
            OnMinimumTimeBetweenSelectionTimerExpired();
        }

        protected virtual void OnMinimumTimeBetweenSelectionTimerExpired() => 
            MinimumTimeBetweenSelectionTimerExpired?.Invoke(this, EventArgs.Empty);

        public virtual void OnCurrentTargetChanging(TargetChangingEventArgs e) { }

        public virtual void OnHighlightedTargetChanging(TargetChangingEventArgs e) { }

        public virtual void OnDown(DateTime timestamp) { IsDown = true; }

        public virtual void OnUp(DateTime timestamp) { IsDown = false; }

        /// <summary>
        /// Needs both the minimum gap elapsed and the activator's own approval for the current
        /// highlight.
        /// </summary>
        public virtual bool CanActivate() => !_minimumTimeBetweenSelectionsTimer.Started && _activator.CanActivate(HighlightedTarget);

        /// <summary>
        /// Stopping the timer re-allows activation at once, without raising the expiry event.
        /// </summary>
        public virtual void ResetLastActivation() => _minimumTimeBetweenSelectionsTimer.Stop();
    }
}
