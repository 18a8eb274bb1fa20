/*
 * Provides one process-wide exclusive lock, handed out as an IDisposable so that callers hold it
 * for the span of a using block.
 */
using SyreVan.Grids.Grid3.Actions;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.PageObjectModel;
using System;

namespace SyreVan.Grids.Storage
{
    public static class GlobalReadWriteLock
    {
        private class Lock : IDisposable
        {
            private readonly object _lockObject;

            public Lock(object lockObject)
            {
                _lockObject = lockObject;
            }

            /// <summary>
            /// The release must happen on the thread that acquired the lock, because Monitor.Exit
            /// requires it.
            /// </summary>
            void IDisposable.Dispose()
            {
                System.Threading.Monitor.Exit(_lockObject);
            }
        }

        private static readonly object LockObject = new object();

        public static IDisposable Acquire()
        {
            // Blocks until the lock is free; the same thread may acquire it again, and each
            // acquisition needs its own Dispose.
            System.Threading.Monitor.Enter(LockObject);
            return new Lock(LockObject);
        }
    }
}
