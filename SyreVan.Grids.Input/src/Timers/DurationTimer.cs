/*
 * A timer that counts elapsed time toward a scaled duration and reports progress from 0 to 1.
 * Ticks from the shared tick service add time through AddTick unless the timer is paused. Progress
 * reaching 1 leads TimerBase to complete the timer, and OnAfterCompleted then stops it and may
 * restart it.
 */
using System;
using SyreVan.Threading;

namespace SyreVan.Grids.Input.Timers
{
    public class DurationTimer : TimerBase, IDurationTimer
    {
        /// <summary>
        /// Applied when Duration is set, so the Duration getter returns the scaled value. For
        /// example, 2 s with multiplier 1.5 stores 3 s.
        /// </summary>
        private readonly float _multiplier;

        private TimeSpan _elapsedTime;
        private TimeSpan _duration;

        public DurationTimer(ITimerTickService timerTickService, IDispatcher dispatcher, TimeSpan duration, float multiplier = 1.0f) : base(timerTickService, dispatcher)
        {
            _multiplier = multiplier;
            Duration = duration;
        }

        protected bool AutoReset { get; set; }

        public TimeSpan Duration
        {
            get => _duration;
            set
            {
                // The unscaled value is checked before the multiplier is applied.
                if (value < TimeSpan.Zero)
                {
                    throw new ArgumentOutOfRangeException("Duration must be greater than or equal to zero.");
                }

                _duration = TimeSpan.FromTicks((long)(value.Ticks * _multiplier));
            }
        }

        public bool Paused { get; private set; }

        public override double Progress
        {
            get
            {
                // A zero duration reports full progress at once and avoids dividing by zero.
                if (_duration == TimeSpan.Zero)
                {
                    return 1.0;
                }
                // Clamped to [0, 1]. For example, 1.5 s elapsed of 3 s gives 0.5.
                return Math.Max(Math.Min(_elapsedTime.TotalMilliseconds / _duration.TotalMilliseconds, 1.0), 0.0);
            }
        }

        protected override void OnStart()
        {
            _elapsedTime = TimeSpan.Zero;
            Paused = false;
        }

        /// <summary>
        /// Ticks that arrive while paused are dropped, not queued.
        /// </summary>
        protected override void OnTick(TimeSpan deltaTime)
        {
            if (!Paused)
            {
                _elapsedTime = AddTick(_elapsedTime, deltaTime);
            }
        }

        /// <summary>
        /// Hook that lets a subclass change how elapsed time moves, for example by running it
        /// backwards.
        /// </summary>
        protected virtual TimeSpan AddTick(TimeSpan elapsed, TimeSpan deltaTime)
        {
            return elapsed + deltaTime;
        }

        public void Pause()
        {
            Paused = true;
        }

        public void Resume()
        {
            Paused = false;
        }

        protected override void OnStop()
        {
            _elapsedTime = TimeSpan.Zero;
            Paused = false;
        }

        protected override void OnAfterCompleted(TimerCompletedEventArgs args)
        {
            // Read before Stop, because Stop clears Started and Paused. A restart brings the pause
            // state back, so a paused timer stays paused after an auto-reset.
            var autoReset = Started && AutoReset && !args.CancelAutoReset;
            var paused = Paused;

            Stop();

            if (autoReset)
            {
                Start();
                Paused = paused;
            }
        }
    }
}
