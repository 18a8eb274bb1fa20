/*
 * Keeps pending tasks in a linked list in queue order and starts thread-pool workers only while
 * fewer than the limit are running. QueueTask appends a task and, when a slot is free, counts a
 * new worker and posts RunQueuedTasks. Each worker drains the list one task at a time and gives
 * its slot back only when it finds the list empty. Inline execution, dequeuing and the
 * scheduled-task snapshot all lock the same list.
 */
using System.Threading;

namespace SyreVan.Grids.Grid3.Framework.Threading
{
    /// <summary>Runs queued tasks on the thread pool, no more than a given number at once, in the order they were queued.</summary>
    public sealed class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
    {
        private readonly LinkedList<Task> _tasks = new LinkedList<Task>();
        private readonly int _maxDegreeOfParallelism;
        /// <summary>
        /// Counts posted workers that have not yet returned. It is only read or changed under the
        /// _tasks lock, and it never exceeds _maxDegreeOfParallelism.
        /// </summary>
        private int _running;

        public LimitedConcurrencyLevelTaskScheduler(int maxDegreeOfParallelism)
        {
            if (maxDegreeOfParallelism < 1) throw new ArgumentOutOfRangeException(nameof(maxDegreeOfParallelism));
            _maxDegreeOfParallelism = maxDegreeOfParallelism;
        }

        public override int MaximumConcurrencyLevel => _maxDegreeOfParallelism;

        protected override void QueueTask(Task task)
        {
            lock (_tasks)
            {
                _tasks.AddLast(task);
                if (_running < _maxDegreeOfParallelism)
                {
                    // The slot is counted before the worker is posted, so the next QueueTask sees
                    // it as taken. With a limit of 2 and three quick calls, only two workers are
                    // posted and the third task waits in the list.
                    _running++;
                    ThreadPool.UnsafeQueueUserWorkItem(_ => RunQueuedTasks(), null);
                }
            }
        }

        private void RunQueuedTasks()
        {
            while (true)
            {
                Task task;
                lock (_tasks)
                {
                    if (_tasks.Count == 0)
                    {
                        // The slot is freed inside the same lock that found the list empty, so a
                        // task queued just after this finds room and posts a new worker.
                        _running--;
                        return;
                    }
                    task = _tasks.First.Value;
                    _tasks.RemoveFirst();
                }
                TryExecuteTask(task);
            }
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            if (taskWasPreviouslyQueued && !TryDequeue(task)) return false;
            return TryExecuteTask(task);
        }

        protected override bool TryDequeue(Task task)
        {
            lock (_tasks) return _tasks.Remove(task);
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            lock (_tasks) return _tasks.ToArray();
        }
    }
}
