/*
 * Adds timer-driven rules on top of ScreenActivationStrategyBase. It tracks whether the highlight
 * has really moved since the last activation, and a press is passed on only after such a move. It
 * seals the public down, up and highlight entry points and routes them to overridable hooks.
 * Accept-timer completion activates the highlighted target and resets the tracking state.
 */
using System;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Timers;
using SyreVan.Grids.Input.Util;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Processors.Pointer.ActivationStrategies
{
    public abstract class TimerActivationStrategyBase : ScreenActivationStrategyBase
    {
        private readonly bool _allowRepeatSelections;

        /// <summary>
        /// Last target activated by OnAcceptTimerCompleted; null until the first activation.
        /// </summary>
        private ITarget _previousTarget;
        /// <summary>
        /// Gates OnDownImplementation; cleared on activation and set again when the highlight moves
        /// somewhere new.
        /// </summary>
        private bool _highlightChangedSinceLastActivation;

        protected ProgressDisplayer ProgressDisplayer { get; }

        protected TimerActivationStrategyBase(
            IInputManager inputManager,
            IActivator activator,
            Func<ITarget> highlightedTargetCallback,
            ProgressDisplayer progressDisplayer,
            IDurationTimer minimumTimeBetweenSelectionsTimer,
            ScreenAccessMethodBase settings)
            : base(
                  activator,
                  highlightedTargetCallback,
                  minimumTimeBetweenSelectionsTimer)
        {
            ProgressDisplayer = progressDisplayer;
            _allowRepeatSelections = settings.AllowRepeatSelections;

            AddDisposableEventHandler<EventHandler<DisablingTokenCreatedEventArgs>>(
                h => inputManager.DisablingTokenCreated += h,
                h => inputManager.DisablingTokenCreated -= h,
                (s, args) =>
                {
                    // A disabling token for any other access type is treated as a release.
                    if (settings.Type != args.AccessToIgnoreCancellation)
                        OnUpImplementation();
                });
        }

        public sealed override void OnDown(DateTime timestamp)
        {
            base.OnDown(timestamp);

            // Without a highlight change since the last activation, a press does nothing more.
            if (!_highlightChangedSinceLastActivation)
                return;

            OnDownImplementation();
        }

        protected virtual void OnDownImplementation() { }

        public sealed override void OnUp(DateTime timestamp)
        {
            base.OnUp(timestamp);
            OnUpImplementation();
        }

        protected virtual void OnUpImplementation() { }

        public sealed override void OnHighlightedTargetChanging(TargetChangingEventArgs e)
        {
            // check that the new highlight is actually a new target and that there was a previous target - indicating it's on the same large grid and not switching to a new one
            if (e.HasTargetChanged && _previousTarget == null)
                _highlightChangedSinceLastActivation = true;

            if (!_highlightChangedSinceLastActivation && CanActivate())
            {
                // Example: after activating key A, the pointer moves to a target overlapping A's
                // bounds once the minimum time is over; with repeats disallowed this is flagged
                // IsRepeat and the hook is skipped, so no timer starts.
                if (!_allowRepeatSelections && _previousTarget != null && e.NewTarget != null)
                {
                    // consecutive presses on large grid on same position are marked as repeat
                    if (_previousTarget.ScreenBounds.Intersect(e.NewTarget.ScreenBounds))
                    {
                        e.IsRepeat = true;
                        return;
                    }
                }

                // An invalid position never opens the gate.
                if (e.IsPositionValid)
                    _highlightChangedSinceLastActivation = true;
            }

            OnHighlightedTargetChangingImplementation(e);
        }

        protected abstract void OnHighlightedTargetChangingImplementation(TargetChangingEventArgs e);

        protected virtual void OnAcceptTimerCompleted(object sender, EventArgs e)
        {
            var target = HighlightedTarget;
            // Activation needs a highlighted target and CanActivate; otherwise completion is
            // ignored.
            if (target != null && CanActivate())
            {
                _previousTarget = target;
                _highlightChangedSinceLastActivation = false;

                target.RemoveProgress();
                // Progress is removed before activation, which may replace the current grid.
                OnActivated(target);
            }
        }
    }
}
