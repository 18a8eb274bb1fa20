/*
 * Forwards every axis position change unchanged, but first resets the shared PowerSavingTimers so
 * that any axis movement counts as user activity.
 */
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;

namespace SyreVan.Grids.Input.Filtering.AxesFilters
{
    public class AxesPowerSavingFilter : AxesFilterBase
    {
        public AxesPowerSavingFilter(IAxes axes)
            : base(axes) { }

        protected override void OnPositionChanged(object sender, InputDeviceAxisEventArgs e)
        {
            PowerSavingTimers.Reset();
            base.OnPositionChanged(sender, e);
        }
    }
}
