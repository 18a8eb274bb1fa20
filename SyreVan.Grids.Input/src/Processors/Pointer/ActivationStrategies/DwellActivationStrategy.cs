/*
 * Runs dwell selection: each target gets its own reversible accept timer, made on first use and
 * kept in a pair of lookups for both directions. Highlighting a target starts or reverses its
 * timer. Leaving a target reverses the old timer, so its progress runs back, unless progress is
 * already past the accept threshold; in that case the highlight stays where it is. When a timer
 * for the still-highlighted target completes, input redirection is invoked and the base class
 * activates the target. _ignoreUntilReleased then blocks new highlights until the pointer is
 * released and activation is allowed again.
 */
using System;
using System.Collections.Generic;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Input.Timers;
using SyreVan.Grids.Input.Util;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Access;

namespace SyreVan.Grids.Input.Processors.Pointer.ActivationStrategies
{
    public class DwellActivationStrategy : TimerActivationStrategyBase, IDwellActivationStrategy
    {
        /// <summary>
        /// Held during lookup creation in GetOrCreateTimer and during the unsubscribe pass in
        /// OnDispose.
        /// </summary>
        private readonly object _locker = new object();
        private readonly IInputManager _inputManager;
        private readonly Func<ITarget, IReversibleTimer> _acceptTimerFactory;
        /// <summary>
        /// This lookup and the next are kept in step: entries are added to both at once and never
        /// removed.
        /// </summary>
        private readonly Dictionary<ITarget, IReversibleTimer> _targetToTimerLookup;
        private readonly Dictionary<IReversibleTimer, ITarget> _timerToTargetLookup;
        /// <summary>
        /// Threshold compared with a timer's Progress; above it, while enabled, moving off the
        /// target is refused.
        /// </summary>
        private readonly double _acceptProgress;
        /// <summary>
        /// When set, timers for fast-typing targets get no ProgressChanged handler, so no progress
        /// fill is drawn for them.
        /// </summary>
        private readonly bool _isFastTypingEnabled;
        /// <summary>
        /// Last duration pushed by the settings watcher; applied again to a target's timer each
        /// time that timer is started or reversed on highlight.
        /// </summary>
        private TimeSpan _modifiedDwellTime;
        /// <summary>
        /// While true, every new highlighted target is cleared instead of timed.
        /// </summary>
        private bool _ignoreUntilReleased;
        /// <summary>
        /// Starts false, so the keep-current rule in OnHighlightedTargetChangingImplementation
        /// stays off until the interface property is set.
        /// </summary>
        private bool _isEnabled;

        bool IDwellActivationStrategy.IsEnabled
        {
            get { return _isEnabled; }
            // Pushes the new value to AllowActivation on every timer that exists now.
            set
            {
                if (_isEnabled == value) return;
                _isEnabled = value;
                foreach (var timer in _timerToTargetLookup.Keys)
                    timer.AllowActivation = _isEnabled;
            }
        }

        public DwellActivationStrategy(IInputManager inputManager, IActivator activator, Func<ITarget> highlightedTargetCallback, Func<ITarget, IReversibleTimer> acceptTimerFactory, ScreenAccessMethodBase settings, TemporarySettings temporarySettings, TemporarySetting dwellSetting, ProgressDisplayer progressDisplayer, IDurationTimer minimumTimeBetweenSelectionsTimer, double acceptProgress, bool isFastTypingEnabled = false)
            : base(
                inputManager,
                activator,
                highlightedTargetCallback,
                progressDisplayer,
                minimumTimeBetweenSelectionsTimer,
                settings)
        {
            _inputManager = inputManager;
            _acceptTimerFactory = acceptTimerFactory;
            _targetToTimerLookup = new Dictionary<ITarget, IReversibleTimer>();
            _timerToTargetLookup = new Dictionary<IReversibleTimer, ITarget>();
            _acceptProgress = acceptProgress;
            _isFastTypingEnabled = isFastTypingEnabled;
            // Falls back to the general Timeout unless the watched setting is the secondary or
            // graphic-keyboard dwell time, which use ComputerControlDwellTime.
            Func<TimeSpan> defaultValueCallback = () => settings.Timeout;
            if (dwellSetting == TemporarySetting.SecondaryDwellTime || dwellSetting == TemporarySetting.GraphicKeyboardDwellTime)
                defaultValueCallback = () => settings.ComputerControlDwellTime;
            // The watcher is owned through AddDisposable and reports clamped durations to
            // SetTimerDurations.
            AddDisposable(new TemporarySettingWatcher<TimeSpan>(temporarySettings, dwellSetting, TemporarySettings.ClampTimeSpan, defaultValueCallback, SetTimerDurations));
        }

        /// <summary>
        /// Updates running timers and stores the value for timers created or restarted later.
        /// </summary>
        private void SetTimerDurations(TimeSpan duration)
        {
            foreach (var timer in _timerToTargetLookup.Keys)
                timer.Duration = duration;
            _modifiedDwellTime = duration;
        }

        public override void OnCurrentTargetChanging(TargetChangingEventArgs e)
        {
            // Input redirection sees the change before the base handling runs.
            _inputManager.InputRedirection?.ChangeTarget?.Invoke(e);
            base.OnCurrentTargetChanging(e);
        }

        protected override void OnHighlightedTargetChangingImplementation(TargetChangingEventArgs e)
        {
            // Example: with _acceptProgress 0.8 and the old timer at 0.9 while enabled, the change
            // is cancelled with KeepCurrent and the new target is never timed.
            if (e.HasTargetChanged && e.OldTarget != null)
            {
                var oldTimer = GetOrCreateTimer(e.OldTarget);

                if (oldTimer.Progress > _acceptProgress && _isEnabled)
                {
                    e.Cancel = CancelTargetChanging.KeepCurrent;
                    return;
                }

                oldTimer.Reverse();
                e.OldTarget.RemoveProgress();
            }

            if (e.NewTarget != null)
            {
                if (_ignoreUntilReleased)
                {
                    e.Cancel = CancelTargetChanging.Clear;
                    return;
                }

                // A target running a prolonged command gets no timer; OnExecuteProlongedCommand
                // stops any timer it already has.
                if (e.NewTarget.IsExecutingProlongedCommand)
                    return;

                var newTimer = GetOrCreateTimer(e.NewTarget);

                // A repeat notification for the same target whose timer is already running changes
                // nothing.
                if (e.HasTargetChanged || !newTimer.Started)
                {
                    newTimer.Duration = _modifiedDwellTime;

                    // An already started timer, for example one still running back after the
                    // pointer left, is reversed instead of restarted.
                    if (newTimer.Started)
                        newTimer.Reverse();
                    else
                        newTimer.Start();
                }
            }
        }

        private IReversibleTimer GetOrCreateTimer(ITarget target)
        {
            lock (_locker)
            {
                if (!_targetToTimerLookup.ContainsKey(target))
                {
                    // Timers are registered with AddDisposable, so they are disposed together with
                    // this strategy.
                    var timer = AddDisposable(_acceptTimerFactory(target));

                    if (!_isFastTypingEnabled || !target.IsFastTypingTarget)
                        timer.ProgressChanged += OnAcceptTimerProgressChanged;

                    timer.Completed += OnAcceptTimerCompleted;
                    timer.CompletedReverse += OnAcceptTimerCompletedReverse;
                    target.ExecutingProlongedCommandChanged += OnExecuteProlongedCommand;
                    _targetToTimerLookup.Add(target, timer);
                    _timerToTargetLookup.Add(timer, target);
                }

                return _targetToTimerLookup[target];
            }
        }

        private void OnExecuteProlongedCommand(object sender, EventArgs e)
        {
            var target = sender as ITarget;
            if (target != null && target.IsExecutingProlongedCommand)
                GetOrCreateTimer(target)?.Stop();
        }

        private void OnAcceptTimerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var timer = (IReversibleTimer)sender;
            // Only forward progress is shown, and only for durations over 250 ms; a 200 ms dwell
            // shows no fill.
            if (!timer.Reversed && timer.Duration > TimeSpan.FromMilliseconds(250))
            {
                var target = _timerToTargetLookup[timer];
                if (target != null)
                    ProgressDisplayer.ShowProgress(target, e.Progress, ScanDirection.Forward);
            }
        }

        protected override void OnAcceptTimerCompleted(object sender, EventArgs e)
        {
            // A completion from a timer whose target is no longer highlighted is ignored.
            if (_timerToTargetLookup[(IReversibleTimer)sender] == HighlightedTarget)
            {
                _inputManager.InputRedirection.RedirectInput?.Invoke();

                // "Execute" command might open a new grid
                base.OnAcceptTimerCompleted(sender, e);

                // If the pointer is still down after activating, later highlights are cleared
                // until it is released.
                _ignoreUntilReleased = IsDown;
            }
        }

        private void OnAcceptTimerCompletedReverse(object sender, EventArgs e)
        {
            var target = _timerToTargetLookup[(IReversibleTimer)sender];
            // Progress is removed only when the timer ran fully back while its target is still
            // highlighted.
            if (target != null && target == HighlightedTarget)
                target.RemoveProgress();
        }

        /// <summary>
        /// Release stops every timer. Highlights stay blocked while CanActivate is false, for
        /// example while the minimum-time timer runs.
        /// </summary>
        protected override void OnUpImplementation()
        {
            foreach (var timer in _timerToTargetLookup.Keys)
                timer.Stop();

            _ignoreUntilReleased = !CanActivate();
        }

        protected override void OnDispose()
        {
            // Detaches the handlers added in GetOrCreateTimer; the timers themselves go with the
            // base disposal.
            lock (_locker)
            {
                foreach (var timer in _targetToTimerLookup)
                {
                    timer.Value.ProgressChanged -= OnAcceptTimerProgressChanged;
                    timer.Value.Completed -= OnAcceptTimerCompleted;
                    timer.Value.CompletedReverse -= OnAcceptTimerCompletedReverse;
                    timer.Key.ExecutingProlongedCommandChanged -= OnExecuteProlongedCommand;
                }
            }

            base.OnDispose();
        }

        public override void ResetLastActivation()
        {
            base.ResetLastActivation();
            // Stays blocked if activation is still not possible or the pointer is held down.
            _ignoreUntilReleased = !CanActivate() || IsDown;
        }

        protected override void OnMinimumTimeBetweenSelectionTimerExpired()
        {
            base.OnMinimumTimeBetweenSelectionTimerExpired();
            _ignoreUntilReleased = !CanActivate() || IsDown;
        }
    }
}
