/*
 * Three thin HID input wrappers with no logic of their own. Each passes the device, its item, the
 * report descriptor and the report straight to the EriskayButtons base constructor and adds only
 * its own interface, so switches, touch buttons and the remote power button stay separate types.
 */
using HidSharp;
using HidSharp.Reports;
using HidSharp.Reports.Input;
using SyreVan.EriskayLib.Abstraction;
using SyreVan.EriskayLib.Utils;

namespace SyreVan.EriskayLib.Buttons;

internal class EriskaySwitches : EriskayButtons, IEriskaySwitches
{
  public EriskaySwitches(HidDevice device, DeviceItem deviceItem, ReportDescriptor descriptor, Report report) : base(device, deviceItem, descriptor, report)
  {
  }
}

internal class EriskayTouchButtons : EriskayButtons, IEriskayTouchButtons
{
  public EriskayTouchButtons(HidDevice device, DeviceItem deviceItem, ReportDescriptor descriptor, Report report) : base(device, deviceItem, descriptor, report)
  {
  }
}

internal class EriskayRemotePowerButton : EriskayButtons, IEriskayRemotePowerButton
{
  public EriskayRemotePowerButton(HidDevice device, DeviceItem deviceItem, ReportDescriptor descriptor, Report report) : base(device, deviceItem, descriptor, report)
  {
  }
}
