using System;
using System.Threading.Tasks;

namespace SyreVan.Threading
{
    /// <summary>
    /// Runs an asynchronous piece of work each time its input is invalidated. Invalidations that arrive
    /// while the work runs are coalesced into one more run after it, so the last state is always handled.
    /// </summary>
    public class InvalidationTask
    {
        private readonly Func<Task> _work;
        private readonly Action<Exception> _onError;
        private readonly object _lock = new object();
        private bool _isRunning;
        private bool _isInvalid;

        public InvalidationTask(Func<Task> work, Action<Exception> onError = null)
        {
            _work = work;
            _onError = onError;
        }

        public void Invalidate()
        {
            lock (_lock)
            {
                _isInvalid = true;
                if (_isRunning)
                {
                    return;
                }
                _isRunning = true;
            }
            Task.Run(RunAsync);
        }

        private async Task RunAsync()
        {
            while (true)
            {
                lock (_lock)
                {
                    if (!_isInvalid)
                    {
                        _isRunning = false;
                        return;
                    }
                    _isInvalid = false;
                }

                try
                {
                    await _work();
                }
                catch (Exception ex)
                {
                    _onError?.Invoke(ex);
                }
            }
        }
    }
}
