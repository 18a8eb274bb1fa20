/*
 * Checks the computer control commands against the desktop implementation and volume monitor held
 * by the service container, reading back what they recorded. Each test opens a computer control
 * grid and then clears the recorded input, the programs run and the open application windows, so
 * its assertions see only its own effects. The volume test resets mute instead. Cells run one
 * after another through window.Execute, and each effect is asserted straight afterwards without
 * waiting.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;
using SyreVan.Services;
using static SyreVan.Grids.Grid3.Tests.PlugIns.Devices.DeviceGrids;

namespace SyreVan.Grids.Grid3.Tests.PlugIns.Devices
{
    /// <summary>Computer control on the desktop's stand-in (a 1920x1080 screen, the program's window along its foot).</summary>
    public class ComputerControlTests
    {
        /// <summary>
        /// The cast fails if the container holds another implementation. The tests need this
        /// concrete type to read the recorded input, windows and pointer.
        /// </summary>
        private static ComputerControlImplementation Desktop => (ComputerControlImplementation)ServiceContainer.GlobalInstance.GetService<IComputerControlImplementation>();

        /// <summary>
        /// Also a cast, needed to set IsMuted directly and to read the master volume.
        /// </summary>
        private static DeviceVolumeMonitor Volume => (DeviceVolumeMonitor)ServiceContainer.GlobalInstance.GetService<IDeviceVolumeMonitor>();

        private static void CloseProgramWindows()
        {
            // ToList copies the list first; closing a window takes it out of ApplicationWindows,
            // which the enumeration would otherwise be walking.
            foreach (var window in Desktop.Windows.ApplicationWindows.ToList())
                window.Close();
            Desktop.Input.Clear();
            Desktop.ProgramsRun.Clear();
        }

        [Fact]
        public async Task AKeyCellTypesItsKeysIntoTheComputerAndTheProgramFollowsTheText()
        {
            using var window = await OpenGridAsync("Keys", ComputerControlGrid(
                Cell(0, 0, "Hello", Command("ComputerControl.Keyboard", "keystring=Hello{enter}")),
                Cell(1, 0, "Oops", Command("ComputerControl.Keyboard", "keystring=Hi{backspace}{backspace}Yes"))));
            CloseProgramWindows();

            window.Execute("Hello");
            window.Execute("Oops");

            // Keystrings are recorded exactly as written, braces included. The program's own text
            // follows the keys: {enter} becomes a newline, and two {backspace}s remove "Hi" before
            // "Yes", giving "Hello\nYes".
            Assert.Equal(new[] { "Hello{enter}", "Hi{backspace}{backspace}Yes" }, Desktop.Input);
            Assert.Equal("Hello\nYes", window.Viewer.CurrentWorkspacePlugIn.Context.Text.Text);
        }

        [Fact]
        public async Task MouseCellsMoveThePointerAndClickWhereItIs()
        {
            using var window = await OpenGridAsync("Mouse", ComputerControlGrid(
                Cell(0, 0, "Move", Command("ComputerControl.MoveMouseTo", "x=300", "y=200")),
                Cell(1, 0, "Right click", Command("ComputerControl.MouseClick", "button=Right")),
                Cell(2, 0, "Far right", Command("ComputerControl.MoveMouseBy", "x=5000", "y=0")),
                Cell(3, 0, "Down", Command("ComputerControl.MoveMouseTo", "x=300", "y=1000"))));
            CloseProgramWindows();

            window.Execute("Move");
            window.Execute("Right click");
            // The click is recorded at the position the Move cell set, 300,200.
            Assert.Equal(new[] { "Right click at 300,200" }, Desktop.Input);

            // The pointer stops at the edge of the screen.
            window.Execute("Far right");
            // Moving 5000 to the right from x=300 stops at 1919, the last column of a
            // 1920-pixel-wide screen.
            Assert.Equal(1919, Desktop.MousePointer.Position.X);

            // A click on the program's own window is not sent to the computer.
            window.Execute("Down");
            window.Execute("Right click");
            Assert.Single(Desktop.Input);
        }

        [Fact]
        public async Task WindowCellsRunAProgramAndActOnItsWindow()
        {
            using var window = await OpenGridAsync("Windows", ComputerControlGrid(
                Cell(0, 0, "Notes", Command("ComputerControl.Run", "FileName=notes.exe", "Arguments=todo.txt", "AllowSwitchTo=true")),
                Cell(1, 0, "Paint", Command("ComputerControl.Run", "FileName=paint.exe", "AllowSwitchTo=true")),
                Cell(2, 0, "Maximise", Command("ComputerControl.MaximiseWindow")),
                Cell(3, 0, "Close", Command("ComputerControl.CloseWindow"))));
            CloseProgramWindows();

            window.Execute("Notes");
            window.Execute("Paint");
            window.Execute("Maximise");
            // The window started last is current, so Maximise acts on paint.
            Assert.Equal("paint", Desktop.Windows.CurrentWindow.Title);
            Assert.Equal(WindowState.Maximized, Desktop.Windows.CurrentWindow.WindowState);

            // A program already running is switched to rather than started again.
            window.Execute("Notes");
            // Run records the file name and arguments joined by a space. notes.exe appears once
            // although its cell ran twice.
            Assert.Equal(new[] { "notes.exe todo.txt", "paint.exe" }, Desktop.ProgramsRun);
            Assert.Equal("notes", Desktop.Windows.CurrentWindow.Title);

            // Close acts on the current window, notes, leaving only paint open.
            window.Execute("Close");
            Assert.Equal(new[] { "paint" }, Desktop.Windows.ApplicationWindows.Select(w => w.Title));
        }

        [Fact]
        public async Task VolumeCellsSetAndMuteTheComputersVolume()
        {
            using var window = await OpenGridAsync("Volume", ComputerControlGrid(
                Cell(0, 0, "Thirty", Command("ComputerControl.DeviceVolume", "option=SetToValue", "brightness=30")),
                Cell(1, 0, "Louder", Command("ComputerControl.DeviceVolume", "option=Increase")),
                Cell(2, 0, "Mute", Command("ComputerControl.DeviceMute", "action=Toggle"))));
            // Resetting mute makes the two toggles below start from unmuted. The volume needs no
            // reset because the first cell sets it to a fixed value.
            Volume.IsMuted = false;

            window.Execute("Thirty");
            window.Execute("Louder");
            // Setting to 30 and then one Increase gives 40, so an increase here adds 10.
            Assert.Equal(40, Volume.MasterVolume);

            window.Execute("Mute");
            Assert.True(Volume.IsMuted);
            window.Execute("Mute");
            Assert.False(Volume.IsMuted);
        }
    }
}
