/*
 * Runs queued delegates one at a time on a background task, in order, including the continuations
 * of async work. The QueueWork overloads wrap delegates in work items and return the item's
 * completion task. EnqueueWork adds the item to a shared list under a lock and starts ProcessWork
 * if no processor is running. ProcessWork installs OrderedSynchronizationContext, so an await
 * inside an async item posts its continuation to the head of the queue. An async item in progress
 * at the head holds the queue until one of those continuations arrives or the item finishes.
 * Disposing cancels the token, which makes pending and future items cancelled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.ComponentModel;

namespace SyreVan.EriskayLib.Utils;

public class WorkQueueDispatcher : DisposableBase
{
    private readonly OrderedSynchronizationContext _context;
    private readonly CancellationTokenSource _cancellationTokenSource;
    private readonly object _workQueueLock = new();
    private readonly List<WorkItemBase> _workQueue = new();
    private Task? _workProcessingTask;

    public WorkQueueDispatcher()
    {
        // The fromAsyncPost flag puts a continuation at the head, ahead of the in-progress async
        // item that is waiting on it.
        _context = new(work => EnqueueWork(new SyncWorkItem(work), fromAsyncPost: true));
        _cancellationTokenSource = AddDisposable(new CancellationTokenSource());
        // After cancellation the processing loop stops, and each later enqueue cancels itself and
        // everything still queued.
        AddDisposeAction(_cancellationTokenSource.Cancel);
    }

    public async Task QueueWork(Action work)
    {
        await EnqueueWork(new SyncWorkItem(work));
    }

    public async Task QueueWork(Func<Task> func)
    {
        await EnqueueWork(new AsyncWorkItem(func));
    }

    public async Task<T?> QueueWork<T>(Func<Task<T>> func)
    {
        T? result = default;

        // The lambda writes result before the item's task completes, so the value is set when the
        // await returns. If the item is cancelled, the await throws instead.
        await EnqueueWork(new AsyncWorkItem(async () => result = await func()));

        return result;
    }

    public async Task<T?> QueueWork<T>(Func<T> work)
    {
        T? result = default;

        await EnqueueWork(new SyncWorkItem(() => result = work()));

        return result;
    }

    private Task EnqueueWork<T>(T work, bool fromAsyncPost = false)
        where T : WorkItemBase
    {
        lock (_workQueueLock)
        {
            // The returned task is already cancelled, so awaiting it throws TaskCanceledException.
            if (_cancellationTokenSource.IsCancellationRequested)
            {
                work.Cancel();

                foreach (var queued in _workQueue)
                    queued.Cancel();

                _workQueue.Clear();
                return work.Result.Task;
            }

            if (fromAsyncPost)
                _workQueue.Insert(0, work);
            else
                _workQueue.Add(work);

            // No processor starts while the head is an async item mid-await. Its posted
            // continuation lands at the head and passes this check, which restarts processing.
            if (_workProcessingTask == null && ((_workQueue[0] as AsyncWorkItem)?.InProgress != true))
            {
                // The stored task is the fault-only continuation, and any fault in ProcessWork is
                // only logged.
                _workProcessingTask = Task.Run(ProcessWork)
                    .ContinueWith(
                        t => Logger.Instance.Error(
                            $"Unexpected error processing tasks in {nameof(WorkQueueDispatcher)} - {t.Exception}"),
                        TaskContinuationOptions.OnlyOnFaulted);
            }

            return work.Result.Task;
        }
    }

    private void ProcessWork()
    {
        // The context is installed so that awaits inside work items resume through this queue
        // rather than the thread pool.
        SynchronizationContext.SetSynchronizationContext(_context);

        // Loop until all tasks are complete
        while (!_cancellationTokenSource.IsCancellationRequested && GetMoreWork(out var nextTask))
            nextTask.StartOrDoWork();

        if (_cancellationTokenSource.IsCancellationRequested)
        {
            lock (_workQueueLock)
            {
                foreach (var task in _workQueue)
                    task.Cancel();

                _workQueue.Clear();
            }
        }
    }

    /// <returns> Returns false if no More Work </returns>
    private bool GetMoreWork([NotNullWhen(true)] out WorkItemBase? work)
    {
        lock (_workQueueLock)
        {
            // Items completed elsewhere are dropped from the head, such as an async item whose
            // task finished during a continuation.
            while (_workQueue.FirstOrDefault()?.Result.Task.IsCompleted == true)
                _workQueue.RemoveAt(0);

            // The loop stops on an empty queue or an in-progress async head. Clearing the task
            // inside this same lock lets the next EnqueueWork start a fresh processor without
            // racing.
            if ((work = _workQueue.FirstOrDefault()) is not null and not AsyncWorkItem { InProgress: true })
                return true;

            _workProcessingTask = null;
            return false;
        }
    }

    private class OrderedSynchronizationContext : SynchronizationContext
    {
        private readonly Action<Action> _onPostAsyncWork;

        public OrderedSynchronizationContext(Action<Action> onPostAsyncWork)
        {
            _onPostAsyncWork = onPostAsyncWork;
        }

        public override void Post(SendOrPostCallback d, object? state)
        {
            _onPostAsyncWork(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object? state)
        {
            throw new NotSupportedException($"Unexpected send request on {nameof(OrderedSynchronizationContext)}");
        }
    }

    private abstract class WorkItemBase
    {
        /// <summary>
        /// Results are typed as object and set to null, so typed values travel through the
        /// QueueWork closures.
        /// </summary>
        public TaskCompletionSource<object?> Result { get; } = new();

        public abstract void StartOrDoWork();

        public void Cancel()
        {
            Result.TrySetCanceled();
        }
    }

    private class SyncWorkItem : WorkItemBase
    {
        private readonly Action _action;

        public SyncWorkItem(Action action)
        {
            _action = action ?? throw new ArgumentNullException(nameof(action));
        }

        public override void StartOrDoWork()
        {
            try
            {
                _action();
                Result.SetResult(null);
            }
            catch (Exception e)
            {
                Result.SetException(e);
            }
        }
    }

    private class AsyncWorkItem : WorkItemBase
    {
        private readonly Func<Task> _asyncWork;

        public bool InProgress { get; private set; }

        public AsyncWorkItem(Func<Task> asyncWork)
        {
            _asyncWork = asyncWork ?? throw new ArgumentNullException(nameof(asyncWork));
        }

        public override void StartOrDoWork()
        {
            // Marking the item in progress makes the head checks wait on it instead of running it
            // a second time.
            InProgress = true;

            // Do work on a task to avoid try statement complexity.  If Async work is already run, this
            // should just return the running task.  
            _asyncWork().ContinueWith(
                t =>
                {
                    // The inner exceptions are passed on so that awaiters see the original
                    // exception rather than an AggregateException.
                    if (t.IsFaulted && t.Exception != null)
                        Result.TrySetException(t.Exception.InnerExceptions);
                    else if (t.IsCanceled)
                        Result.TrySetCanceled();
                    else
                        Result.TrySetResult(null);
                },
                TaskContinuationOptions.ExecuteSynchronously
            );
        }
    }
}
