/*
 * Runs hold selection with one shared accept timer. A press on the highlighted target starts the
 * timer, its progress is drawn on the highlighted target, and completion is handled by the base
 * class, which activates. Moving the highlight stops the timer and clears progress. Leaving the
 * target that was pressed marks the press cancelled, and every later highlight is cleared until
 * the press is released.
 */
using System;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Timers;
using SyreVan.Grids.Input.Util;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Access;

namespace SyreVan.Grids.Input.Processors.Pointer.ActivationStrategies
{
    public class HoldActivationStrategy : TimerActivationStrategyBase
    {
        /// <summary>
        /// One timer serves every target; its duration follows the watched dwell setting,
        /// defaulting to settings.Timeout.
        /// </summary>
        private readonly IDurationTimer _acceptTimer;
        private ITarget _highlightedTarget;
        /// <summary>
        /// Target that was highlighted when the pointer went down, kept until release or the
        /// minimum-time expiry.
        /// </summary>
        private ITarget _downTarget;
        /// <summary>
        /// Set when the highlight leaves _downTarget; while set, new highlights are cleared.
        /// </summary>
        private bool _downTargetCancelled;

        public HoldActivationStrategy(
            IInputManager inputManager,
            IActivator activator,
            Func<ITarget> highlightedTargetCallback,
            IDurationTimer acceptTimer,
            ScreenAccessMethodBase settings,
            TemporarySettings temporarySettings,
            TemporarySetting dwellSetting,
            ProgressDisplayer progressDisplayer,
            IDurationTimer minimumTimeBetweenSelectionsTimer)
            : base(
                inputManager,
                activator,
                highlightedTargetCallback,
                progressDisplayer,
                minimumTimeBetweenSelectionsTimer,
                settings)
        {
            _acceptTimer = acceptTimer;
            _acceptTimer.ProgressChanged += OnAcceptTimerProgressChanged;
            _acceptTimer.Completed += OnAcceptTimerCompleted;

            AddDisposable(new TemporarySettingWatcher<TimeSpan>(
                temporarySettings,
                dwellSetting,
                TemporarySettings.ClampTimeSpan,
                () => settings.Timeout,
                d => _acceptTimer.Duration = d));
        }

        private void OnAcceptTimerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (HighlightedTarget != null)
                ProgressDisplayer.ShowProgress(HighlightedTarget, e.Progress, ScanDirection.Forward);
        }

        protected override void OnHighlightedTargetChangingImplementation(TargetChangingEventArgs e)
        {
            // Notifications for an unchanged target are ignored, so a held press keeps its timer
            // running.
            if (e.HasTargetChanged)
            {
                _highlightedTarget = e.NewTarget;

                // old target has changed -> cancel hold timer
                StopTimerAndRemoveProgress(e.OldTarget);

                // old target was down but we are no longer on the target -> mark as cancelled
                if (_downTarget != null && _downTarget != _highlightedTarget)
                    _downTargetCancelled = true;

                // down target was cancelled -> ignore until up
                if (_downTargetCancelled)
                    e.Cancel = CancelTargetChanging.Clear;
            }
        }

        /// <summary>
        /// Only reached when the base saw a highlight change since the last activation.
        /// </summary>
        protected override void OnDownImplementation()
        {
            _downTarget = _highlightedTarget;
            _acceptTimer.Start();
        }

        protected override void OnUpImplementation()
        {
            // If activation is not yet possible, the down target is kept;
            // OnMinimumTimeBetweenSelectionTimerExpired clears it later.
            if (CanActivate() && _downTarget != null)
            {
                ClearDownTarget();

                // still on target -> remove progress and cancel hold timer
                StopTimerAndRemoveProgress(HighlightedTarget);
            }
        }

        protected override void OnMinimumTimeBetweenSelectionTimerExpired()
        {
            // clear down target when the user has lifted up over the minimum time between selections.
            // when the user is holding down, the target is kept to allow repeat activation if there is dwell feedback.
            if (!IsDown)
                ClearDownTarget();

            base.OnMinimumTimeBetweenSelectionTimerExpired();
        }

        private void ClearDownTarget()
        {
            _downTarget = null;
            _downTargetCancelled = false;
        }

        /// <summary>
        /// Stops the timer before touching the target, so a null target still cancels the hold.
        /// </summary>
        private void StopTimerAndRemoveProgress(ITarget target)
        {
            _acceptTimer.Stop();
            if (target != null)
                target.RemoveProgress();
        }

        /// <summary>
        /// Detaches the handlers added in the constructor before the base disposal.
        /// </summary>
        protected override void OnDispose()
        {
            _acceptTimer.ProgressChanged -= OnAcceptTimerProgressChanged;
            _acceptTimer.Completed -= OnAcceptTimerCompleted;
            base.OnDispose();
        }
    }
}
