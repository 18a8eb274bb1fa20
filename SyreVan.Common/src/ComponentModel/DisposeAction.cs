/*
 * Interlocked.Exchange takes and clears the action in one step, so repeated or concurrent Dispose
 * calls run it at most once.
 */
using System;
using System.Threading;

namespace SyreVan.ComponentModel
{
    /// <summary>Runs an action once, when disposed.</summary>
    public sealed class DisposeAction : IDisposable
    {
        private Action _action;

        public DisposeAction(Action action)
        {
            _action = action;
        }

        public void Dispose()
        {
            Interlocked.Exchange(ref _action, null)?.Invoke();
        }
    }
}
