/*
 * Provides one shared access method that describes GridPad hardware as external switches. The
 * instance is created on first access through Instance, and the private constructor prevents any
 * other instance.
 */
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Hardware
{
    public class GridPadHardwareAccessMethod : UserAccessMethod
    {
        private static GridPadHardwareAccessMethod _instance;

        public static GridPadHardwareAccessMethod Instance => _instance ?? (_instance = new GridPadHardwareAccessMethod());

        public override AccessDeviceType DeviceType => AccessDeviceType.ExternalSwitches;

        public override UserAccessMethodType Type => UserAccessMethodType.GridPad;

        private GridPadHardwareAccessMethod() { }
    }
}
