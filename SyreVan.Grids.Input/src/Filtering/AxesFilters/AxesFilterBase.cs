/*
 * Sits between an IAxes source and its listeners. The constructor subscribes to the source's
 * PositionChanged, and each position goes through the overridable OnPositionChanged, which
 * re-raises it with the original sender. OnDispose detaches from the source. Subclasses add side
 * effects before calling the base, and can raise directly through RaisePositionChanged.
 */
using SyreVan.ComponentModel;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using System;

namespace SyreVan.Grids.Input.Filtering.AxesFilters
{
    public abstract class AxesFilterBase : DisposableBase, IAxes
    {
        public event EventHandler<InputDeviceAxisEventArgs> PositionChanged;
        private readonly IAxes _axes;

        protected AxesFilterBase(IAxes axes)
        {
            _axes = axes;
            _axes.PositionChanged += OnPositionChanged;
        }

        protected virtual void OnPositionChanged(object sender, InputDeviceAxisEventArgs e)
        {
            RaisePositionChanged(sender, e);
        }

        protected void RaisePositionChanged(object sender, InputDeviceAxisEventArgs e)
        {
            if (PositionChanged != null)
            {
                PositionChanged(sender, e);
            }
        }

        protected override void OnDispose()
        {
            _axes.PositionChanged -= OnPositionChanged;
            base.OnDispose();
        }
    }
}
