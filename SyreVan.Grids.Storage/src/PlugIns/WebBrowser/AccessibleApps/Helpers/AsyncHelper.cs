using System;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Helpers
{
    public static class AsyncHelper
    {
        private static readonly TaskFactory _taskFactory = new TaskFactory(
            CancellationToken.None,
            TaskCreationOptions.None,
            TaskContinuationOptions.None,
            TaskScheduler.Default);

        /// <summary>
        /// This will allow a method that only exposes an async method to be run synchronously
        /// </summary>
        public static TResult RunSync<TResult>(System.Func<Task<TResult>> func)
        {
            return _taskFactory
                .StartNew(func)
                .Unwrap()
                .GetAwaiter()
                .GetResult();
        }

        /// <summary>
        /// This will allow a method that expects a task of type void to be run synchronously
        /// </summary>
        public static void RunSync(System.Func<Task> func)
        {
            _taskFactory
                .StartNew(func)
                .Unwrap()
                .GetAwaiter()
                .GetResult();
        }
    }
}
