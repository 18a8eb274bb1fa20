/*
 * Runs queued work on one background thread named "UI", which the constructor starts and which
 * sleeps on a shared lock until work arrives. QueueOnUIThread files each action under its priority
 * and wakes that thread, and Run takes work from the largest InvokePriority value first, oldest
 * first within a value. The InvokeOnUIThread methods also queue, but they block the caller until
 * the work has run. Dispose ends the loop, and work still queued is not run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.App
{
    /// <summary>
    /// The user-interface thread of the headless program: one thread that runs queued work,
    /// highest priority first, in order within a priority.
    /// </summary>
    public sealed class HeadlessDispatcher : IDispatcher, IDisposable
    {
        /// <summary>
        /// Guards _queues and _stopped, and is the monitor the thread waits on and producers pulse.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Sorted ascending by enum value, with a queue made the first time a priority is used; Run
        /// walks it in reverse.
        /// </summary>
        private readonly SortedDictionary<InvokePriority, Queue<Action>> _queues = new SortedDictionary<InvokePriority, Queue<Action>>();
        private readonly Thread _thread;
        private bool _stopped;

        public HeadlessDispatcher()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "UI" };
            _thread.Start();
        }

        public bool CurrentlyOnUIThread => Thread.CurrentThread == _thread;

        public void InvokeOnUIThread(Action action, bool synchronous = true, InvokePriority priority = InvokePriority.Normal)
        {
            if (!synchronous)
            {
                QueueOnUIThread(action, priority);
                return;
            }
            // A synchronous action is wrapped as a function so that it shares the waiting, timeout
            // and error handling below.
            InvokeOnUIThread(() =>
            {
                action();
                return true;
            }, priority);
        }

        public T InvokeOnUIThread<T>(Func<T> func, InvokePriority priority = InvokePriority.Normal, TimeSpan? timeout = null)
        {
            // Runs inline on the UI thread, because queuing and then waiting there would block the
            // only thread that could run the work.
            if (CurrentlyOnUIThread)
            {
                return func();
            }
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                QueueOnUIThread(() =>
                {
                    try
                    {
                        result = func();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                }, priority);
                // A null timeout waits forever; on timeout the caller gets a TimeoutException
                // while the work stays queued.
                if (!done.Wait(timeout ?? Timeout.InfiniteTimeSpan))
                {
                    throw new TimeoutException("The UI thread did not run the work in time");
                }
            }
            if (error != null)
            {
                // The work's exception is rethrown on the caller's thread, wrapped in an
                // AggregateException.
                throw new AggregateException(error);
            }
            return result;
        }

        public void QueueOnUIThread(Action action, InvokePriority priority = InvokePriority.Normal)
        {
            lock (_lock)
            {
                if (!_queues.TryGetValue(priority, out var queue))
                {
                    _queues[priority] = queue = new Queue<Action>();
                }
                queue.Enqueue(action);
                Monitor.Pulse(_lock);
            }
        }

        private void Run()
        {
            while (true)
            {
                Action next = null;
                lock (_lock)
                {
                    while (!_stopped && next == null)
                    {
                        foreach (var queue in _queues.Values.Reverse())
                        {
                            if (queue.Count > 0)
                            {
                                next = queue.Dequeue();
                                break;
                            }
                        }
                        if (next == null)
                        {
                            // Wait releases the lock while asleep; a pulse from QueueOnUIThread or
                            // Dispose wakes the thread to scan again.
                            Monitor.Wait(_lock);
                        }
                    }
                    if (_stopped)
                    {
                        return;
                    }
                }
                try
                {
                    next();
                }
                catch (Exception e)
                {
                    // Errors from queued work are logged, so one failing action does not end the
                    // UI thread.
                    Logger.Instance.Error(e);
                }
            }
        }

        public void Dispose()
        {
            lock (_lock)
            {
                // Does not join the thread: the loop sees the flag after any running action ends
                // and then returns.
                _stopped = true;
                Monitor.Pulse(_lock);
            }
        }
    }
}
