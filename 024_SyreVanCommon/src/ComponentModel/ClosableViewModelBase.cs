using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace SyreVan.ComponentModel
{
    /// <summary>Handles a request to close; setting <see cref="CancelEventArgs.Cancel"/> keeps the window open.</summary>
    public delegate Task AsyncCancelEventHandler(object sender, CancelEventArgs e);

    /// <summary>A view model shown in a window of its own, which it can ask to close.</summary>
    public abstract class ClosableViewModelBase : ViewModelBase
    {
        /// <summary>Raised, handler by handler, when the view model asks to close; a handler may cancel.</summary>
        public event AsyncCancelEventHandler RequestClose;

        /// <summary>Asks to close the window: true unless a <see cref="RequestClose"/> handler cancelled.</summary>
        public virtual async Task<bool> RequestCloseWindow()
        {
            var handlers = RequestClose;
            if (handlers == null)
            {
                return true;
            }
            var args = new CancelEventArgs();
            foreach (AsyncCancelEventHandler handler in handlers.GetInvocationList())
            {
                await handler(this, args);
                if (args.Cancel)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
