/*
 * Runs submitted async jobs one at a time on a pool thread and keeps only the newest waiting job:
 * if A runs while B and then C are enqueued, C replaces B and B never runs. A failing job ends the
 * loop and logs a warning.
 */
using System;
using System.Threading.Tasks;

namespace SyreVan.Grids.Grid3.Framework.Threading
{
    public class LastInSynchronousQueue<T>
        where T : class
    {
        private readonly object _actionTaskLock = new object();
        private readonly string _failureMessage;
        private Func<Task> _action;
        private Task _task;

        public LastInSynchronousQueue(string failureMessage)
        {
            _failureMessage = failureMessage;
        }

        public void Enqueue(Func<Task> action)
        {
            lock (_actionTaskLock) {
                _action = action;
                if (_task != null) return;
                _task = Task.Run(async () => {
                    while (TryGetNextAction(out Func<Task> nextAction)) await nextAction();
                });
                _task.ContinueWith(t => {
                    lock (_actionTaskLock) {
                        if (_task == t) _task = null;
                    }
                    Logger.Instance.Warn($"{_failureMessage}: {t.Exception}");
                }, TaskContinuationOptions.OnlyOnFaulted);
            }
        }

        /// <summary>
        /// When nothing is waiting, clears _task under the same lock, so the next Enqueue starts a
        /// new worker.
        /// </summary>
        private bool TryGetNextAction(out Func<Task> action)
        {
            lock (_actionTaskLock) {
                bool result = _action != null;
                action = _action;
                _action = null;
                if (!result) _task = null;
                return result;
            }
        }
    }
}
