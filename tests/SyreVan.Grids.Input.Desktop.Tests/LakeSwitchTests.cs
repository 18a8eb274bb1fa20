/*
 * Connects a simulated Lake switch to the desktop input session. The hardware service is
 * registered before the session starts so the device factory can find it, and it reports no
 * hardware until the simulated link comes in range. After that, a press and release of switch 0
 * advances the group scan.
 */
using SyreVan.Grids.Input.Services;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.LakeLib.Tests;
using SyreVan.Services;

namespace SyreVan.Grids.Input.Desktop.Tests
{
    public class LakeSwitchTests : DesktopInputTestBase
    {
        [Fact]
        public void ALakeSwitchThatComesInRangeIsConnectedAndItsPressesScan()
        {
            // The device and its link are simulated, so no real switch takes part in the test.
            var device = new SimulatedLakeDevice();
            var services = new SimulatedLakeServices(new SimulatedLakeDeviceLink(device));
            var lake = new LakeHardwareService(services);
            ServiceContainer.GlobalInstance.AddService<ILakeHardwareService>(lake);
            DeviceSettings.Switches.AdapterType = SwitchAdapterType.LakeBLESwitches;
            Enable(new GroupScanningAccessMethod { AdvanceScanSwitch = new SwitchIdentifier(1) });
            StartOnDevices();
            Assert.False(lake.IsLakeHardwareAvailable);

            services.ComeInRange();
            WaitUntil(() => lake.IsLakeHardwareAvailable);
            device.SetSwitch(0, true);
            device.SetSwitch(0, false);
            WaitUntil(() => Lit().Length == 3);
            Assert.Equal(new[] { "a1", "a2", "a3" }, Lit());
        }
    }
}
