using System;
using System.ComponentModel;
using SyreVan.ComponentModel;
using SyreVan.Threading;

namespace SyreVan.Grids.Input.Timers
{
    public abstract class TimerBase : DisposableBase, ITimer
    {
        protected readonly IDispatcher _dispatcher;
        protected readonly ITimerTickService _timerTickService;

        private readonly object _timerLock = new();
        private DateTime _lastTime;
        private double _lastProgress;
        
        public TimerBase(ITimerTickService timerTickService, IDispatcher dispatcher)
        {
            _timerTickService = timerTickService;
            _dispatcher = dispatcher;

            // ensure the timers are disposed on exit
            AddDisposeAction(Stop);
            
            // hook into the timer service events and ensure they are unhooked when disposed
            // - do it in the constructor for simplicity and to ensure we hook up any new events added in derived classes
            AddDisposableEventHandler(h => _timerTickService.Tick += h, h => _timerTickService.Tick -= h, OnTickInternal);
        }

        // note: internal time only, does not consider the current progress

        protected abstract void OnTick(TimeSpan deltaTime);

        public abstract double Progress { get; }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
        
        // note: this event will always be initiated on the UI thread
        public event EventHandler<TimerCompletedEventArgs> Completed;

        public bool Started { get; private set; }

        public void Start()
        {
            lock (_timerLock)
            {
                _lastTime = _timerTickService.Now;
                OnStart();
                Started = true;
            }
        }

        public void Stop()
        {
            lock (_timerLock)
            {
                OnStop();
                Started = false;
                _lastProgress = 0.0;
            }
        }

        private void OnTickInternal(object sender, EventArgs e)
        {
            if (!Started) return;

            var timestamp = _timerTickService.Now;
            var deltaTime = timestamp - _lastTime;

            lock (_timerLock)
            {
                OnTick(deltaTime);
                _lastTime = timestamp;
            }

            // outside the lock: the completion handlers run on the UI thread and may start or stop this timer
            TestForCompletion(_lastProgress);

            var progress = Progress;
            if (progress != _lastProgress)
            {
                ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(timestamp, progress));
                _lastProgress = progress;
            }
        }

        protected virtual void OnStart() { }

        protected virtual void OnStop() { }

        protected virtual void OnAfterCompleted(TimerCompletedEventArgs args)
        {
            Stop();
        }

        protected virtual void TestForCompletion(double progress)
        {
            if (progress >= 1.0)
            {
                // use a UI thread for the completion events
                var eventArgs = new TimerCompletedEventArgs();
                _dispatcher.InvokeOnUIThread(() => Completed?.Invoke(this, eventArgs));
                AfterCompleted(eventArgs);
            }
        }

        protected void AfterCompleted(TimerCompletedEventArgs args)
        {
            lock (_timerLock)
            {
                OnAfterCompleted(args);
            }
        }
    }
}
