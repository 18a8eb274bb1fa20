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

        /// <summary>Whether going back from this page leaves it (a page with its own back steps keeps it).</summary>
        public virtual bool ShouldPopHistory => true;

        /// <summary>Whether the window disposes this view model when it closes.</summary>
        public bool DisposeOnClose { get; set; } = true;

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
