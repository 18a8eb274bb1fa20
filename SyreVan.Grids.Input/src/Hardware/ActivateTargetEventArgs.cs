/*
 * Input event data that carries the target to be activated, with the event time passed on to
 * InputEventArgs.
 */
using System;
using SyreVan.Grids.Input.Targets;

namespace SyreVan.Grids.Input.Hardware
{
    public class ActivateTargetEventArgs : InputEventArgs
    {
        public ITarget Target { get; private set; }

        public ActivateTargetEventArgs(ITarget target, DateTime time) : base(time)
        {
            this.Target = target;
        }
    }
}
