/*
 * A duration timer whose elapsed time can be made to run backwards. Forward it completes at full
 * progress as usual, unless activation is disallowed. Reversed it raises CompletedReverse when
 * progress falls to zero. Each Start resets it to forward.
 */
using System;
using SyreVan.Threading;

namespace SyreVan.Grids.Input.Timers
{
    public class ReversibleTimer : DurationTimer, IReversibleTimer
    {
        public event EventHandler<TimerCompletedEventArgs> CompletedReverse;

        public bool Reversed { get; private set; }

        /// <summary>
        /// Toggles direction, so two calls restore the original direction.
        /// </summary>
        public void Reverse()
        {
            Reversed = !Reversed;
        }

        public bool AllowActivation { get; set; } = true;

        public ReversibleTimer(ITimerTickService timerTickService, IDispatcher dispatcher, TimeSpan duration, float multiplier = 1.0f) : base(timerTickService, dispatcher, duration, multiplier)
        {
        }

        protected override void OnStart()
        {
            Reversed = false;

            base.OnStart();
        }

        /// <summary>
        /// Forward time is capped at Duration, so a reversal starts counting down from the end at
        /// once. For example, with a 2 s duration, 1.9 s plus 0.3 s gives 2 s. Reverse time is not
        /// floored here, and Progress clamps it to 0.
        /// </summary>
        protected override TimeSpan AddTick(TimeSpan elapsed, TimeSpan deltaTime)
        {
            if (Reversed)
            {
                return elapsed - deltaTime;
            }

            elapsed += deltaTime;
            if (elapsed > Duration)
            {
                return Duration;
            }
            return elapsed;
        }

        /// <summary>
        /// When AllowActivation is false, forward completion is suppressed and the timer stays at
        /// full progress.
        /// </summary>
        protected override void TestForCompletion(double progress)
        {
            if (Reversed)
            {
                if (progress <= 0.0)
                {
                    OnCompletedReverse();
                }
            }
            else
            {
                if (AllowActivation)
                {
                    base.TestForCompletion(progress);
                }
            }
        }

        /// <summary>
        /// Stops first, then raises CompletedReverse on the UI thread, then runs the shared
        /// after-completion step, which may auto-reset.
        /// </summary>
        private void OnCompletedReverse()
        {
            Stop();

            var eventArgs = new TimerCompletedEventArgs();

            _dispatcher.InvokeOnUIThread(() =>
                                             {
                                                 CompletedReverse?.Invoke(this, eventArgs);
                                             });
            AfterCompleted(eventArgs);
        }
    }
}
