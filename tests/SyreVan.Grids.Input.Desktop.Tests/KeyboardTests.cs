using System.IO;
using SyreVan.Grids.Input.WindowsHooks;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Input.Desktop.Tests
{
    public class KeyboardTests : DesktopInputTestBase
    {
        [Fact]
        public void AKeyTypedOnTheConsoleIsTheSwitchItIsMappedTo()
        {
            DeviceSettings.Switches.AdapterType = SwitchAdapterType.Keyboard;
            DeviceSettings.Switches.KeyboardMappings = new KeyboardMappingCollection(new[] { (int)'A' });
            Enable(new GroupScanningAccessMethod { AdvanceScanSwitch = new SwitchIdentifier(1) });
            StartOnDevices();

            KeyboardHook.Read(new StringReader("z"));
            Assert.Empty(Lit());
            KeyboardHook.Read(new StringReader("a"));
            WaitUntil(() => Lit().Length == 3);
            Assert.Equal(new[] { "a1", "a2", "a3" }, Lit());
        }
    }
}
