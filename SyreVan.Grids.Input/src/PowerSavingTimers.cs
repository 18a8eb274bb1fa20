/*
 * Runs a background loop that raises TimerStateChanged once input has been idle for the configured
 * dim or screen-off delay. Start reads both delays from AccessDevicesSettings, clamps them and
 * launches SingleTimerLoop; Stop cancels the loop and waits for it to finish. Reset moves the idle
 * start forward on input. IsMonitorPossiblyOff and IsScreenDimmed decide which delays are still
 * pending, and the _monitorOn event parks the loop while none are. The loop thread and the callers
 * share the static fields without locks, which is why the comments below require certain calls on
 * the FrameTick service.
 */
namespace SyreVan.Grids.Input
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using SyreVan.Grids.Storage.Common;
    using SyreVan.Grids.Storage.Grid3.ComputerSettings;

    public static class PowerSavingTimers
    {
        public static event EventHandler IsMonitorPossiblyOffChanged;

        public static event EventHandler<PowerSavingTimerEventArgs> TimerStateChanged;

        /// <summary>
        /// The setter acts only on a real change, so assigning the current value raises no event
        /// and does not touch the idle clock.
        /// </summary>
        public static bool IsMonitorPossiblyOff
        {
            get
            {
                return _isMonitorPossiblyOff;
            }

            set
            {
                if (_isMonitorPossiblyOff != value)
                {
                    _isMonitorPossiblyOff = value;

                    if (!_isMonitorPossiblyOff)
                    {
                        // Restarting the idle clock here makes the delays count from the moment
                        // the monitor is treated as on again, not from input that came before it
                        // went off.
                        _lastInputTimeStamp = DateTime.Now;
                    }

                    IsMonitorPossiblyOffChanged?.Invoke(null, EventArgs.Empty);
                    // Re-evaluates the pending delays, which wakes a parked loop when the monitor
                    // comes back or parks it when the monitor may be off.
                    OnStateChanged();
                }
            }
        }

        /// <summary>
        /// Once this is true, GetWaitTimes drops the dim delay, so only the screen-off delay is
        /// still awaited.
        /// </summary>
        public static bool IsScreenDimmed
        {
            get
            {
                return _isScreenDimmed;
            }

            set
            {
                if (_isScreenDimmed != value)
                {
                    _isScreenDimmed = value;
                    OnStateChanged();
                }
            }
        }

        /// <summary>
        /// Stopping first means a second Start replaces the running loop instead of adding another.
        /// </summary>
        public static void Start(AccessDevicesSettings accessDeviceSettings, DisablingTokenSource disablingTokenSource)
        {
            Stop();

            // A disabled option becomes null, which removes that delay from GetWaitTimes and from
            // the expiry checks in the loop.
            _autoDimTime = accessDeviceSettings.IsAutoDimEnabled ? EnsureInBounds(accessDeviceSettings.AutoDimTime) : null;
            _autoScreenOffTime = accessDeviceSettings.IsAutoScreenOffEnabled ? EnsureInBounds(accessDeviceSettings.AutoScreenOffTime) : null;
            _disablingTokenSource = disablingTokenSource;

            OnStateChanged();

            // With both options disabled no loop is started, and _timerTask stays null, so Stop
            // has nothing to join.
            if (_autoDimTime != null || _autoScreenOffTime != null)
            {
                _cancellationTokenSource = new CancellationTokenSource();
                // The empty continuation completes normally even if the loop throws, so the Wait
                // in Stop returns without rethrowing the loop's exception.
                _timerTask = Task.Run(() => SingleTimerLoop(_cancellationTokenSource)).ContinueWith(t => { });
            }
        }

        /// <summary>
        /// Clamps to the range from DimAndScreenOffTimeMin to DimAndScreenOffTimeMax. A value above
        /// the maximum comes back as the maximum, a value below the minimum as the minimum, and any
        /// other value unchanged.
        /// </summary>
        private static TimeSpan? EnsureInBounds(TimeSpan screenDimOffTimer)
        {
            if (screenDimOffTimer > AccessDevicesSettings.DimAndScreenOffTimeMax)
            {
                return AccessDevicesSettings.DimAndScreenOffTimeMax;
            }
            else return screenDimOffTimer < AccessDevicesSettings.DimAndScreenOffTimeMin ? AccessDevicesSettings.DimAndScreenOffTimeMin : screenDimOffTimer;
        }

        // this method must be called on the FrameTick service (or FrameTick must be stopped) to prevent input race conditions
        public static void Stop()
        {
            if (_timerTask != null)
            {
                // Setting the event after cancelling wakes a loop blocked in WaitOne so it can see
                // the cancellation and exit before the Wait below.
                _cancellationTokenSource.Cancel();
                _monitorOn.Set();

                _timerTask.Wait();
                _cancellationTokenSource.Dispose();
                _cancellationTokenSource = null;
                _timerTask = null;
            }

            // Clearing the timestamp makes the next GetTimePassed treat its own call as the last
            // input.
            _lastInputTimeStamp = null;
        }

        // this method must be called on the FrameTick service to prevent input race conditions
        public static void Reset()
        {
            // Every reported input restarts the idle time that both delays are measured against.
            _lastInputTimeStamp = DateTime.Now;
            TimerStateChanged?.Invoke(null, new PowerSavingTimerEventArgs(TimerStateChange.TimersReset));
        }

        // this method must be called on the FrameTick service to prevent input race conditions
        private static void OnStateChanged()
        {
            // The event stays signalled while at least one delay is pending, and is reset
            // otherwise so the loop blocks instead of spinning.
            if (GetWaitTimes().Any())
            {
                _monitorOn.Set();
            }
            else
            {
                _monitorOn.Reset();
            }
        }

        // this method must be called on the FrameTick service to prevent input race conditions
        private static TimeSpan GetTimePassed()
        {
            DateTime perfectTime = DateTime.Now;
            // A null timestamp is initialised to the current time, so the first call after Start
            // or Stop returns zero.
            return perfectTime - (_lastInputTimeStamp ?? (_lastInputTimeStamp = perfectTime)).Value;
        }

        // this method must be called on the FrameTick service to prevent input race conditions
        private static IEnumerable<TimeSpan> GetWaitTimes()
        {
            // The iterator is lazy, so each enumeration reads the current flags and delays again.
            // Nothing is yielded while the monitor may be off; otherwise screen-off is yielded
            // when configured, and dim only while the screen is not yet dimmed.
            if (IsMonitorPossiblyOff == false)
            {
                if (_autoScreenOffTime != null)
                {
                    yield return _autoScreenOffTime.Value;
                }

                if (!IsScreenDimmed && _autoDimTime != null)
                {
                    yield return _autoDimTime.Value;
                }
            }
        }

        private static void SingleTimerLoop(CancellationTokenSource cancellationTokenSource)
        {
            while (!cancellationTokenSource.IsCancellationRequested)
            {
                // waitTimes is enumerated twice below, and each pass re-reads the shared state.
                var waitTimes = GetWaitTimes();
                if (!waitTimes.Any())
                {
                    _monitorOn.WaitOne();
                    continue;
                }

                // perfectTime guarantees no drift over time
                var timePassed = GetTimePassed();
                // Example: dim 30 s, screen-off 120 s, 10 s since the last input gives a wait of
                // 20 s. A zero or negative result skips the delay and goes straight to the checks.
                var waitTime = waitTimes.Min() - timePassed;

                if (waitTime > TimeSpan.Zero && !cancellationTokenSource.IsCancellationRequested)
                {
                    // Cancelling the token ends the delay early, and the empty continuation
                    // absorbs the cancellation so Wait does not throw.
                    Task.Delay(waitTime, cancellationTokenSource.Token)
                        .ContinueWith(tsk => { })
                        .Wait();
                }

                if (cancellationTokenSource.IsCancellationRequested)
                {
                    break;
                }

                // While the disabling source is not enabled, the idle clock is pushed to now, so
                // no delay can expire.
                if (!_disablingTokenSource.IsEnabled)
                {
                    _lastInputTimeStamp = DateTime.Now;
                }

                // the last timePassed isn't used to prevent the case where the user briefly touches the screen which makes it brighter for a bit
                timePassed = GetTimePassed();
                // A comparison with a null delay is false, so a disabled delay never matches.
                // Screen-off is tested first, so it wins when both have expired.
                switch (timePassed)
                {
                    case TimeSpan t when t >= _autoScreenOffTime:
                        TimerStateChanged?.Invoke(null, new PowerSavingTimerEventArgs(TimerStateChange.ScreenOffTimerExpired));
                        // Restarting the clock after screen-off means a new full delay must pass
                        // before it can fire again.
                        _lastInputTimeStamp = DateTime.Now;
                        break;

                    case TimeSpan t when t >= _autoDimTime:
                        // The timestamp is left alone here, so the screen-off delay still counts
                        // from the same input.
                        TimerStateChanged?.Invoke(null, new PowerSavingTimerEventArgs(TimerStateChange.DimScreenTimerExpired));
                        break;
                }
            }
        }

        /// <summary>
        /// Starts unsignalled; OnStateChanged and Stop are what set it.
        /// </summary>
        private static readonly ManualResetEvent _monitorOn = new ManualResetEvent(false);
        private static CancellationTokenSource _cancellationTokenSource;
        private static DisablingTokenSource _disablingTokenSource;
        private static Task _timerTask;

        private static TimeSpan? _autoDimTime;
        private static TimeSpan? _autoScreenOffTime;

        private static DateTime? _lastInputTimeStamp;
        private static bool _isMonitorPossiblyOff = false;
        private static bool _isScreenDimmed = false;
    }
}
