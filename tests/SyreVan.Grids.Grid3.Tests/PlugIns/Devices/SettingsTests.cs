/*
 * Opens small headless grids of device-setting cells, runs their commands by caption and checks
 * both the device service and the live cell that shows its value. The battery tests build a
 * power-supply folder tree under a new temporary folder and point the SYSFS_PATH environment
 * variable at it before the grid opens. They clear the variable in a finally block, so it is
 * cleared even when an assertion fails. The rest test works on rest states held by GridApp rather
 * than by the window, so it sets a known starting state first.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.Grids.Grid3.App.Headless;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Settings;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Services;
using static SyreVan.Grids.Grid3.Tests.PlugIns.Devices.DeviceGrids;

namespace SyreVan.Grids.Grid3.Tests.PlugIns.Devices
{
    public class SettingsTests
    {
        /// <summary>
        /// Finds the one cell at the given column and row and casts its caption-and-image content
        /// to the expected view model; Single throws if no cell or more than one cell sits there,
        /// and the cast throws if the content is of another kind.
        /// </summary>
        private static T LiveCell<T>(HeadlessGridWindow window, int column, int row) =>
            (T)window.Viewer.Grid.Cells.Single(c => c.Column == column && c.Row == row).Content.CaptionAndImageContent;

        [Fact]
        public async Task ABrightnessCellSetsTheScreensBrightnessAndTheBrightnessCellShowsIt()
        {
            // Column 0 sets a fixed level, column 1 steps the level up, and column 2 is the live
            // cell that shows the current level.
            using var window = await OpenAsync("Brightness",
                Cell(0, 0, "Dim", Command("Settings.SetScreenBrightness", "option=SetToValue", "brightness=40")),
                Cell(1, 0, "Brighter", Command("Settings.SetScreenBrightness", "option=Increase")),
                SpecialCell(2, 0, "LiveCell", "Settings.ScreenBrightness"));
            // Taken from the global container, so this is the same brightness service the commands
            // change.
            var brightness = ServiceContainer.GlobalInstance.GetService<IBrightness>();

            window.Execute("Dim");
            Assert.Equal(40, brightness.Brightness);
            Assert.Equal(40, LiveCell<BrightnessImageContentViewModel>(window, 2, 0).Brightness);

            // From 40, one Increase gives 50, so the step checked here is 10.
            window.Execute("Brighter");
            Assert.Equal(50, brightness.Brightness);
            Assert.Equal(50, LiveCell<BrightnessImageContentViewModel>(window, 2, 0).Brightness);
        }

        [Fact]
        public async Task BatteryCellsShowTheChargeOfTheComputersBatteries()
        {
            // Each call makes a new temporary folder, so this tree is kept apart from the tree of
            // the other battery test.
            var sys = Directory.CreateTempSubdirectory("grid3-sysfs-").FullName;
            var battery = Directory.CreateDirectory(Path.Combine(sys, "class", "power_supply", "BAT0")).FullName;
            var mains = Directory.CreateDirectory(Path.Combine(sys, "class", "power_supply", "AC")).FullName;
            // The values end in a newline, and the assertions below show that the newline does not
            // stop the number or status being read.
            File.WriteAllText(Path.Combine(battery, "type"), "Battery\n");
            File.WriteAllText(Path.Combine(battery, "capacity"), "42\n");
            File.WriteAllText(Path.Combine(battery, "status"), "Charging\n");
            File.WriteAllText(Path.Combine(mains, "type"), "Mains\n");
            File.WriteAllText(Path.Combine(mains, "online"), "1\n");
            // Set before OpenAsync so that the live cells read this tree when they are created.
            Environment.SetEnvironmentVariable("SYSFS_PATH", sys);
            try
            {
                using var window = await OpenAsync("Battery",
                    SpecialCell(0, 0, "LiveCell", "Settings.BatteryPercentage"),
                    SpecialCell(1, 0, "LiveCell", "Settings.Power"));

                var charging = LiveCell<BatteryPercentageContentViewModel>(window, 0, 0).Battery;
                Assert.Equal(42, charging.BatteryPercent);
                Assert.True(charging.IsPluggedIn);
                // At 42 percent and charging, no warning colour is set.
                Assert.Null(charging.BatteryColor);
                // The power cell lists one entry per battery, and the AC folder, typed Mains, adds
                // none.
                Assert.Equal(new ushort[] { 42 }, LiveCell<PowerImageContentViewModel>(window, 1, 0).Batteries.Select(b => b.BatteryPercent));

                // Unplugged and nearly flat, the battery shows red.
                File.WriteAllText(Path.Combine(battery, "capacity"), "4\n");
                File.WriteAllText(Path.Combine(battery, "status"), "Discharging\n");
                File.WriteAllText(Path.Combine(mains, "online"), "0\n");
                // The files are rewritten without reopening the grid, so the cell's values come
                // from the files as they are now: 4 percent, discharging, with mains offline.
                var flat = LiveCell<BatteryPercentageContentViewModel>(window, 0, 0).Battery;
                Assert.Equal(4, flat.BatteryPercent);
                Assert.False(flat.IsPluggedIn);
                Assert.Equal(Colors.Red, flat.BatteryColor);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SYSFS_PATH", null);
            }
        }

        [Fact]
        public async Task ABatteryLowWhileChargingShowsItIsLow()
        {
            var sys = Directory.CreateTempSubdirectory("grid3-sysfs-").FullName;
            var battery = Directory.CreateDirectory(Path.Combine(sys, "class", "power_supply", "BAT0")).FullName;
            File.WriteAllText(Path.Combine(battery, "type"), "Battery\n");
            File.WriteAllText(Path.Combine(battery, "capacity"), "20\n");
            File.WriteAllText(Path.Combine(battery, "status"), "Charging\n");
            Environment.SetEnvironmentVariable("SYSFS_PATH", sys);
            try
            {
                using var window = await OpenAsync("Battery", SpecialCell(0, 0, "LiveCell", "Settings.BatteryPercentage"));

                // At 20 percent the colour is yellow even while charging, while the 42 percent
                // charging battery in the other test had no colour.
                Assert.Equal(Colors.Yellow, LiveCell<BatteryPercentageContentViewModel>(window, 0, 0).Battery.BatteryColor);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SYSFS_PATH", null);
            }
        }

        [Fact]
        public async Task ARestCellRestsThePointerUntilItIsTouchedAgain()
        {
            using var window = await OpenAsync("Rest", Cell(0, 0, "Rest", Command("Settings.RestPointer", "action=Toggle")));
            // Rest states outlive any one window, so a value left by another test is cleared here;
            // otherwise the first toggle could turn resting off.
            GridApp.RestStates.SetRestState(AccessDeviceType.Pointer, false);

            // With action=Toggle, one touch rests the pointer and the next touch wakes it.
            window.Execute("Rest");
            Assert.True(GridApp.RestStates.GetRestState(AccessDeviceType.Pointer));

            window.Execute("Rest");
            Assert.False(GridApp.RestStates.GetRestState(AccessDeviceType.Pointer));
        }
    }
}
