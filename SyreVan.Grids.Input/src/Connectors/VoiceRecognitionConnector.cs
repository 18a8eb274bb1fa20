/*
 * Forwards each change in the processor's target list to the voice device, and passes each target
 * the activator asks for on to the activator. Both handlers are registered with their subscribe
 * and unsubscribe actions through DisposableBase.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Processors;
using SyreVan.Grids.Input.Targets;
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Input.Connectors
{
    // Connects a voice recognition input device to an input processor.

    public class VoiceRecognitionConnector : DisposableBase, IConnector
    {
        public VoiceRecognitionConnector(IVoiceRecognitionDevice device, SimpleInputProcessor processor, ITargetActivator targetActivator, IActivator activator)
        {
            AddDisposableEventHandler<EventHandler<IEnumerable<ITarget>?>>(
                h => processor.TargetsChanged += h,
                h => processor.TargetsChanged -= h,
                (s, e) => device.UpdateTargets(e)
                );

            AddDisposableEventHandler<EventHandler<ActivateTargetEventArgs>>(
                h => targetActivator.ActivateTarget += h,
                h => targetActivator.ActivateTarget -= h,
                (s, e) => activator.Activate(e.Target)
                );
        }

        /// <summary>
        /// The connector keeps no scan state of its own, so there is nothing to cancel.
        /// </summary>
        public void Cancel()
        {
            // Nothing to do.
        }
    }
}
