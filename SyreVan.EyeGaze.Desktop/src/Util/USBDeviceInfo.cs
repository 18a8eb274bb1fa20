/*
 * Lists the USB devices on this computer by querying every Win32_PnPEntity through WMI, keeping
 * those whose PNPDeviceID begins with USB and copying a few of their text properties into a
 * USBDeviceInfo each.
 */
using System.Collections.Generic;
using System.Management;

namespace SyreVan.EyeGaze.Util
{
    /// <summary>A USB device plugged into this computer, as Windows' device list (WMI) describes it.</summary>
    public class USBDeviceInfo
    {
        public string DeviceID { get; private set; }
        public string PnpDeviceID { get; private set; }
        public string Description { get; private set; }
        public string Caption { get; private set; }
        public string Manufacturer { get; private set; }

        public static List<USBDeviceInfo> GetUSBDevices()
        {
            var devices = new List<USBDeviceInfo>();
            try
            {
                using var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PnPEntity");
                using var collection = searcher.Get();
                foreach (ManagementBaseObject device in collection)
                {
                    var pnpDeviceId = device["PNPDeviceID"] as string;
                    // The prefix test ignores case, and entities with no PNPDeviceID are skipped
                    // as well.
                    if (pnpDeviceId == null || !pnpDeviceId.StartsWith("USB", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    // Each property is read with as string, so a missing or non-text value becomes
                    // null.
                    devices.Add(new USBDeviceInfo
                    {
                        DeviceID = device["DeviceID"] as string,
                        PnpDeviceID = pnpDeviceId,
                        Description = device["Description"] as string,
                        Caption = device["Caption"] as string,
                        Manufacturer = device["Manufacturer"] as string,
                    });
                }
            }
            catch (Exception e)
            {
                // A failure is logged and not rethrown, so the caller gets whatever devices were
                // gathered before it, possibly none.
                Logger.Instance.Error($"Failed to list the USB devices - {e.Message}");
            }
            return devices;
        }
    }
}
