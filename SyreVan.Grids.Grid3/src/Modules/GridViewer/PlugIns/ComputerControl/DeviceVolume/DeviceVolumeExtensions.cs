/*
 * Extension methods that apply volume and mute commands to a device volume monitor by passing its
 * current value and a setter to ToggleCommandUtility.
 */
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.ComputerControl;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl.DeviceVolume
{
    public static class DeviceVolumeExtensions
    {
        public static void SetDeviceVolume(this IDeviceVolumeMonitor deviceVolume, SetValueOptions option, int volume)
        {
            // The option decides how the requested volume combines with the current master volume
            // before the setter writes it back.
            ToggleCommandUtility.SetValueOption(option, volume, deviceVolume.MasterVolume, v => deviceVolume.MasterVolume = v, DeviceVolumeCommandDefinition.Instance);
        }
        
        public static void SetDeviceMute(this IDeviceVolumeMonitor deviceVolume, ToggleAction action)
        {
            // When mute state is unknown (no value), the toggle is skipped entirely, so no mute is
            // applied.
            if (deviceVolume.IsMuted.HasValue)
                ToggleCommandUtility.UpdateToggle(() => deviceVolume.IsMuted.Value, v => deviceVolume.IsMuted = v, action);
        }
    }
}
