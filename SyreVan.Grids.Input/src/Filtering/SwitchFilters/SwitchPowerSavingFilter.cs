/*
 * Treats switch presses as user activity for power saving: each Up resets the shared
 * PowerSavingTimers. With ignoreFirstPress, which defaults to true, a press made while the monitor
 * may be off or the screen is dimmed is cancelled with reason Disabled, on both Down and Up.
 */
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;

namespace SyreVan.Grids.Input.Filtering.SwitchFilters
{
    public class SwitchPowerSavingFilter : SwitchFilterBase
    {
        private readonly bool _ignoreFirstPress;

        public SwitchPowerSavingFilter(ISwitches switches, bool ignoreFirstPress = true)
            : base(switches) 
        {
            _ignoreFirstPress = ignoreFirstPress;
        }
    
        protected override void OnDown(object sender, InputDeviceButtonEventArgs e)
        {
            IgnoreFirstPress(e);
            base.OnDown(sender, e);
        }

        protected override void OnUp(object sender, InputDeviceButtonEventArgs e)
        {
            // This check runs before Reset, so the Up is judged against the same power state its
            // Down saw.
            IgnoreFirstPress(e);
            PowerSavingTimers.Reset();
            base.OnUp(sender, e);
        }
 
        private void IgnoreFirstPress(InputDeviceButtonEventArgs e)
        {
            if (_ignoreFirstPress)
            {
                if (PowerSavingTimers.IsMonitorPossiblyOff || PowerSavingTimers.IsScreenDimmed)
                {
                    // ignore switch press
                    e.SetCancelReason(InputCancelReason.Disabled);
                }
            }
        }
    }
}
