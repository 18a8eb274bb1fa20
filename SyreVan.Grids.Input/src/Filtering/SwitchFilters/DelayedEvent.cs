/*
 * Holds one pending event per instance. Start records the sender and args and restarts the timer,
 * and when the timer completes the stored event is raised and then cleared. Cancel drops the
 * pending event, RaiseEventNow fires it early, and Dispose detaches from the timer.
 */
using System;
using SyreVan.Grids.Input.Timers;

namespace SyreVan.Grids.Input.Filtering.SwitchFilters
{
    /// <summary>
    /// Delays an event for a period of time and then forwards it.
    /// </summary>
    internal class DelayedEvent<TTimer, TEventArgs> : IDisposable
        where TTimer : ITimer
        where TEventArgs : EventArgs
    {
        private object _sender;

        public DelayedEvent(TTimer timer)
        {
            Timer = timer;
            Timer.Completed += OnTimerCompleted;
        }

        public event EventHandler<TEventArgs> Completed;
        public TEventArgs Args { get; private set; }
        public TTimer Timer { get; }
        public bool Started => Timer.Started;

        public void Start(object sender, TEventArgs args)
        {
            // Stopping first means a second Start before completion replaces the pending sender
            // and args and restarts the delay, rather than queuing another event.
            Timer.Stop();
            _sender = sender;
            Args = args;
            Timer.Start();
        }

        public void Cancel()
        {
            Timer.Stop();
            _sender = null;
            Args = null;
        }

        private void OnTimerCompleted(object sender, TimerCompletedEventArgs e)
        {
            RaiseEventNow();
            _sender = null;
            Args = null;
        }

        public void RaiseEventNow()
        {
            Timer.Stop();
            var completed = Completed;
            var args = Args;
            // Args is null after Cancel or completion, so nothing is raised then.
            if (completed != null && args != null)
                completed(_sender, args);
        }

        public void Dispose()
        {
            Timer.Completed -= OnTimerCompleted;
        }
    }
}
