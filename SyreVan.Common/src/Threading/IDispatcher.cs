using System;

namespace SyreVan.Threading
{
    /// <summary>Runs work on the program's user-interface thread.</summary>
    public interface IDispatcher
    {
        bool CurrentlyOnUIThread { get; }

        /// <summary>Runs the action on the UI thread; when synchronous, waits until it has run.</summary>
        void InvokeOnUIThread(Action action, bool synchronous = true, InvokePriority priority = InvokePriority.Normal);

        T InvokeOnUIThread<T>(Func<T> func, InvokePriority priority = InvokePriority.Normal, TimeSpan? timeout = null);

        /// <summary>Queues the action on the UI thread and returns at once.</summary>
        void QueueOnUIThread(Action action, InvokePriority priority = InvokePriority.Normal);
    }
}
