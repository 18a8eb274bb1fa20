using System;
using System.Threading.Tasks;

namespace SyreVan
{
    /// <summary>
    /// Runs a piece of work in the background, one run at a time: a start asked for while a run is
    /// going, or while the start condition is false, is refused.
    /// </summary>
    public class SingleTask
    {
        private readonly object _lock = new object();
        private readonly Func<Task> _work;
        private readonly Action<Task> _continuation;
        private readonly Func<bool> _canStart;
        private Task _task;

        public SingleTask(Func<Task> work, Action<Task> continuation = null, Func<bool> canStart = null)
        {
            _work = work;
            _continuation = continuation;
            _canStart = canStart;
        }

        public SingleTask(Action work, Action<Task> continuation = null, Func<bool> canStart = null)
            : this(() => Task.Run(work), continuation, canStart)
        {
        }

        public bool IsRunning
        {
            get
            {
                lock (_lock)
                {
                    return _task != null && !_task.IsCompleted;
                }
            }
        }

        /// <summary>Starts a run unless one is going or the start condition is false; true when started.</summary>
        public bool TryStartTask()
        {
            lock (_lock)
            {
                if ((_task != null && !_task.IsCompleted) || (_canStart != null && !_canStart()))
                    return false;

                _task = Task.Run(RunAsync);
                return true;
            }
        }

        /// <summary>Waits for the current run, if any, to end.</summary>
        public void WaitForTask()
        {
            Task task;
            lock (_lock)
            {
                task = _task;
            }
            try
            {
                task?.Wait();
            }
            catch (AggregateException)
            {
                // A failed run has been logged or handed to the continuation.
            }
        }

        private async Task RunAsync()
        {
            Task work;
            try
            {
                work = _work() ?? Task.CompletedTask;
                await work.ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                work = Task.FromException(ex);
            }

            if (_continuation != null)
            {
                _continuation(work);
            }
            else if (work.IsFaulted)
            {
                Logger.Instance.ErrorFormat("Background task failed: {0}", work.Exception?.GetBaseException());
            }
        }
    }
}
