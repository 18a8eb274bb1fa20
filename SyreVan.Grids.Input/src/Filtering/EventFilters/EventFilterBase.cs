/*
 * Wraps an ITargetActivator. Each ActivateTarget from the source first goes to the subclass's
 * TargetActivated hook, and this filter re-raises it only when nothing has cancelled it. The
 * source subscription is registered with AddDisposableEventHandler, which pairs the subscribe and
 * unsubscribe delegates.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using System;

namespace SyreVan.Grids.Input.Filtering.EventFilters
{
    public abstract class EventFilterBase : DisposableBase, ITargetActivator
    {
        protected abstract void TargetActivated(ActivateTargetEventArgs e);

        public event EventHandler<ActivateTargetEventArgs> ActivateTarget;

        public EventFilterBase(ITargetActivator targetActivator)
        {
            AddDisposableEventHandler<EventHandler<ActivateTargetEventArgs>>(
                h => targetActivator.ActivateTarget += h,
                h => targetActivator.ActivateTarget -= h,
                OnActivateTarget
                );
        }

        private void OnActivateTarget(object sender, ActivateTargetEventArgs e)
        {
            TargetActivated(e);

            var handler = ActivateTarget;
            // Cancelled activations are dropped here. Forwarded ones carry this filter as sender,
            // not the original source.
            if (handler != null && !e.Cancel)
            {
                handler(this, e);
            }
        }
    }
}
