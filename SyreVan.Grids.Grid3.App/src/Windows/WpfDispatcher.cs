/*
 * Passes the program's dispatcher calls to a WPF Dispatcher, translating each InvokePriority to a
 * DispatcherPriority on the way.
 */
using System;
using System.Windows.Threading;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.App.Windows
{
    /// <summary>The program's UI thread on Windows: the WPF dispatcher.</summary>
    public sealed class WpfDispatcher : IDispatcher
    {
        private readonly Dispatcher _dispatcher;

        public WpfDispatcher(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public bool CurrentlyOnUIThread => _dispatcher.CheckAccess();

        public void InvokeOnUIThread(Action action, bool synchronous = true, InvokePriority priority = InvokePriority.Normal)
        {
            if (!synchronous)
            {
                QueueOnUIThread(action, priority);
            }
            else if (CurrentlyOnUIThread)
            {
                // A synchronous call made on the dispatcher's own thread runs at once instead of
                // going through the dispatcher.
                action();
            }
            else
            {
                _dispatcher.Invoke(action, ToDispatcherPriority(priority));
            }
        }

        public T InvokeOnUIThread<T>(Func<T> func, InvokePriority priority = InvokePriority.Normal, TimeSpan? timeout = null)
        {
            // On the dispatcher's thread func runs inline; from other threads a missing timeout
            // becomes a TimeSpan of -1 ms, which is the infinite timeout.
            return CurrentlyOnUIThread ? func() : _dispatcher.Invoke(func, ToDispatcherPriority(priority), System.Threading.CancellationToken.None, timeout ?? TimeSpan.FromMilliseconds(-1));
        }

        public void QueueOnUIThread(Action action, InvokePriority priority = InvokePriority.Normal)
        {
            // Returns without waiting; the action runs later on the dispatcher's thread.
            _dispatcher.BeginInvoke(action, ToDispatcherPriority(priority));
        }

        /// <summary>
        /// RenderBackground maps to Background just as Background does, and any value not listed
        /// here, Normal included, maps to Normal.
        /// </summary>
        private static DispatcherPriority ToDispatcherPriority(InvokePriority priority) => priority switch
        {
            InvokePriority.Idle => DispatcherPriority.SystemIdle,
            InvokePriority.ApplicationIdle => DispatcherPriority.ApplicationIdle,
            InvokePriority.Background => DispatcherPriority.Background,
            InvokePriority.RenderBackground => DispatcherPriority.Background,
            InvokePriority.Low => DispatcherPriority.Input,
            InvokePriority.Loaded => DispatcherPriority.Loaded,
            InvokePriority.Render => DispatcherPriority.Render,
            InvokePriority.Highest => DispatcherPriority.DataBind,
            InvokePriority.Send => DispatcherPriority.Send,
            _ => DispatcherPriority.Normal,
        };
    }
}
