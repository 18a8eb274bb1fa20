/*
 * Runs a countdown that can be started, paused, reset, set and adjusted, and raises TimerChanged
 * so view models can redraw. While running, the time left is measured against an end time fixed at
 * start, and a DisposableTimer calls TimerCallback; pausing turns that end time back into elapsed
 * time. Elapsed equal to duration marks a finished countdown, which ChangeTimer and GetProgress
 * both test. The grid viewer's indicator for the start command follows whether the countdown is
 * running.
 */
using System;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.PlugIns.Timer;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using SyreVan.Translation;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Timer
{
    public class TimerPlugIn : PlugInBase
    {
        /// <summary>
        /// Upper bound that ChangeTimer applies to durations it adjusts; SetTimer does not apply
        /// it.
        /// </summary>
        private static readonly TimeSpan MaximumDuration = new TimeSpan(0, 59, 59);

        private DisposableTimer _timer;
        private TimeSpan _duration;
        private TimeSpan _elapsed;
        private DateTime _endTime;

        public TimerPlugIn(TimerPlugInDefinition definition, GridViewer gridViewer)
            : base(definition, gridViewer)
        {
            _duration = TimeSpan.FromMinutes(1);
            _elapsed = TimeSpan.FromMinutes(0);
        }

        protected override void OnDispose()
        {
            DisposeTimer();
            base.OnDispose();
        }

        /// <summary>
        /// Reports whether a running timer was stopped, so PauseTimer does nothing when nothing was
        /// running.
        /// </summary>
        private bool DisposeTimer()
        {
            if (_timer == null)
                return false;

            _timer.Dispose();
            _timer = null;
            return true;
        }

        internal event EventHandler TimerChanged;

        internal bool IsPlaying => _timer != null;

        public void StartOrPauseTimer(ToggleAction action)
        {
            // The setter given to UpdateToggle starts the timer on true and pauses it on false.
            ToggleCommandUtility.UpdateToggle(() => IsPlaying, v =>
                                                               {
                                                                   if (v)
                                                                       StartTimer();
                                                                   else
                                                                       PauseTimer();
                                                               },
                                              action);
        }

        public void StartTimer()
        {
            if (_timer != null)
                return;

            // A fixed end time lets a resume continue from the pause: with a 60 s duration and 20
            // s elapsed, the end is now plus 40 s.
            _endTime = DateTime.Now + _duration - _elapsed;
            _timer = new DisposableTimer(TimerCallback, TimeSpan.FromMilliseconds(50));
            GridViewer.SetIndicatorStatus(StartTimerCommandDefinition.Instance, Grids.Input.Indicators.IndicatorStatus.Enabled);
        }

        public void PauseTimer()
        {
            if (DisposeTimer())
            {
                // This inverts the start formula: paused 15 s before the end of a 60 s run,
                // elapsed becomes 60 - 15 = 45 s.
                _elapsed = DateTime.Now + _duration - _endTime;
                RaiseTimerChanged();
                GridViewer.SetIndicatorStatus(StartTimerCommandDefinition.Instance, Grids.Input.Indicators.IndicatorStatus.Disabled);
            }
        }

        public void StopTimer()
        {
            DisposeTimer();
            _elapsed = TimeSpan.Zero;

            // A zero duration becomes one minute, so a reset does not leave an empty countdown.
            if (_duration == TimeSpan.Zero)
            {
                _duration = TimeSpan.FromMinutes(1);
            }

            RaiseTimerChanged();
            GridViewer.SetIndicatorStatus(StartTimerCommandDefinition.Instance, Grids.Input.Indicators.IndicatorStatus.Disabled);
        }

        public void SetTimer(TimeSpan duration)
        {
            DisposeTimer();
            _duration = duration;
            _elapsed = TimeSpan.Zero;
            RaiseTimerChanged();
        }

        public void ChangeTimer(TimeSpan delta)
        {
            if (_timer != null)
                StopTimer();

            // Elapsed equal to duration means the countdown finished, or both are zero. A negative
            // delta is then ignored, and a positive one becomes the new duration without clamping.
            if (_elapsed == _duration)
            {
                if (delta < TimeSpan.Zero)
                    return;

                _duration = delta;
            }
            else
            {
                // Otherwise the delta adjusts the duration within 0 to 59:59. For example, 1 min +
                // 5 min gives 6 min, and 1 min - 2 min gives zero.
                var duration = _duration + delta;
                if (duration > MaximumDuration)
                    duration = MaximumDuration;
                if (duration < TimeSpan.Zero)
                    duration = TimeSpan.Zero;
                _duration = duration;
            }

            _elapsed = TimeSpan.Zero;
            RaiseTimerChanged();
        }

        private void TimerCallback()
        {
            // On expiry the timer is dropped and elapsed is set to duration, so the finished state
            // holds and progress reads 1. Otherwise listeners are only told to refresh.
            if (GetTimeRemaining() <= TimeSpan.Zero)
            {
                DisposeTimer();
                _elapsed = _duration;
                RaiseTimerChanged();

                GridViewer.SetIndicatorStatus(StartTimerCommandDefinition.Instance, Grids.Input.Indicators.IndicatorStatus.Disabled);
                Notification.Enqueue(StringTranslator.T("Timer finished", "Grid Viewer"), new LibrarySymbol("[GRID3X]clock.wmf"), CommandCategories.ClockTimer.DefaultColour);
            }
            else
            {
                RaiseTimerChanged();
            }
        }

        internal TimeSpan GetTimeRemaining()
        {
            // Uses the stored values when paused or stopped, and the clock against the end time
            // while running.
            return _timer == null ? _duration - _elapsed : _endTime - DateTime.Now;
        }

        internal double GetProgress()
        {
            if (_duration == _elapsed)
                return 1;
            if (_duration == TimeSpan.Zero)
                return 0;
            // Fraction of the duration used so far: with 15 s left of 60 s, this gives 45/60 =
            // 0.75.
            return (double) (_duration - GetTimeRemaining()).Ticks/_duration.Ticks;
        }

        private void RaiseTimerChanged()
        {
            TimerChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
