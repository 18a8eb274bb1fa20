using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Input.Hardware;
using SyreVan.Grids.Input.Hardware.Behaviours;
using SyreVan.Grids.Input.Connectors;

namespace SyreVan.Grids.Input.Filtering.SwitchFilters
{
    /// <summary>
    /// Sends the Up event straight after the Down event, so that a switch is accepted as soon as it is pressed.
    /// Hold switches that are ignored still send their Up event when released.
    /// </summary>
    public class AcceptOnPressFilter : SwitchFilterBase
    {
        private readonly int[] _holdSwitchesToIgnore;
        private readonly SwapScanHelper _swapScanHelper;
        private readonly HashSet<int> _upSent = new HashSet<int>();

        public AcceptOnPressFilter(ISwitches switches, int[] holdSwitchesToIgnore, SwapScanHelper swapScanHelper)
            : base(switches)
        {
            _holdSwitchesToIgnore = holdSwitchesToIgnore;
            _swapScanHelper = swapScanHelper;
        }

        protected override void OnDown(object sender, InputDeviceButtonEventArgs e)
        {
            base.OnDown(sender, e);
            if (!_holdSwitchesToIgnore.Contains(e.ButtonIndex) && _swapScanHelper == null
                || (_swapScanHelper != null && _swapScanHelper.IsSwapped && _holdSwitchesToIgnore.Contains(e.ButtonIndex)))
            {
                base.OnUp(sender, e);
                _upSent.Add(e.ButtonIndex);
            }
        }

        protected override void OnUp(object sender, InputDeviceButtonEventArgs e)
        {
            if (!_upSent.Remove(e.ButtonIndex) || _holdSwitchesToIgnore.Contains(e.ButtonIndex))
                base.OnUp(sender, e);
        }
    }
}
