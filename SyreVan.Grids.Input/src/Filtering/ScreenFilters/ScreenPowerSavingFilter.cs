/*
 * Resets the shared PowerSavingTimers on every screen move before forwarding it, so pointer
 * movement counts as user activity.
 */
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;

namespace SyreVan.Grids.Input.Filtering.ScreenFilters
{
    public class ScreenPowerSavingFilter : ScreenFilterBase
    {
        public ScreenPowerSavingFilter(IScreen screen)
            : base(screen) { }

        protected override void OnMove(object sender, InputDeviceMoveEventArgs e)
        {
            PowerSavingTimers.Reset();
            base.OnMove(sender, e);
        }
    }
}
