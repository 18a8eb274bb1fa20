/*
 * Builds progress from two sources: elapsed time summed from ticks, and an EndTime set from
 * outside. Progress is elapsed divided by elapsed plus remaining time, kept between 0 and 1, and
 * reads 1 once EndTime has passed. Start and stop both clear the elapsed time.
 */
namespace SyreVan.Grids.Input.Timers
{
    using System;
    using SyreVan.Threading;

    public class CountdownTimer : TimerBase, ICountdownTimer
    {
        public DateTime EndTime { get; set; }

        private TimeSpan _elapsedTime;

        public CountdownTimer(ITimerTickService timerTickService, IDispatcher dispatcher)
            : base(timerTickService, dispatcher)
        {
            _elapsedTime = TimeSpan.Zero;
            // With EndTime at its minimum, Progress reports 1 until a real end time is set.
            EndTime = DateTime.MinValue;
        }

        public override double Progress
        {
            get
            {
                // Example: 3 s elapsed with EndTime 1 s away gives 3 / 4 = 0.75.
                var timerDuration = EndTime - _timerTickService.Now;
                if (timerDuration <= TimeSpan.Zero)
                {
                    return 1;
                }

                var timeElapsed = _elapsedTime;
                return Math.Max(Math.Min(timeElapsed.TotalMilliseconds / (timeElapsed + timerDuration).TotalMilliseconds, 1), 0);
            }
        }

        protected override void OnStart()
        {
            _elapsedTime = TimeSpan.Zero;
            base.OnStart();
        }

        protected override void OnTick(TimeSpan deltaTime)
        {
            _elapsedTime = AddTick(_elapsedTime, deltaTime);
        }

        /// <summary>
        /// Overriding this changes how each tick adds to elapsed time; the default adds it
        /// unchanged.
        /// </summary>
        protected virtual TimeSpan AddTick(TimeSpan elapsed, TimeSpan deltaTime)
        {
            return elapsed + deltaTime;
        }

        protected override void OnStop()
        {
            _elapsedTime = TimeSpan.Zero;
        }
    }
}
