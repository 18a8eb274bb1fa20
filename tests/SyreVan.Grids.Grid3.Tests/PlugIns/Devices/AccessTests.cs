using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.EyeGaze;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;
using SyreVan.Grids.Grid3.App.Headless;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Access;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerControl;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Grids.Input.Indicators;
using SyreVan.Grids.Input.WindowsHooks;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Grids.Storage.PlugIns.Access;
using SyreVan.Services;
using static SyreVan.Grids.Grid3.Tests.PlugIns.Devices.DeviceGrids;

namespace SyreVan.Grids.Grid3.Tests.PlugIns.Devices
{
    /// <summary>
    /// The eye gaze cells over the user's eye gaze camera, a Smart Eye tracker: its program stands as a process named
    /// SmartEyeTracker, its library and camera as the C stand-in the user looks through (se_standin_look).
    /// </summary>
    public sealed class AccessTests : IClassFixture<AccessTests.SmartEyeTracker>, IDisposable
    {
        [DllImport("SEJsonRpc.dll")] private static extern void se_standin_look(int onScreen, double x, double y, double distance, int eyesOpen);
        [DllImport("SEJsonRpc.dll")] private static extern int se_standin_illumination_mode();
        [DllImport("QuickLink2.dll")] private static extern void eyetech_standin_plug(int pluggedIn);
        [DllImport("QuickLink2.dll")] private static extern void eyetech_standin_look(int onScreen, float xPercent, float yPercent, float distanceCm);

        /// <summary>The tracker's program running while the tests run; the camera unplugged after them.</summary>
        public sealed class SmartEyeTracker : IDisposable
        {
            private readonly Process _program;
            private readonly FileStream _port = TakeSmartEyePort();

            public SmartEyeTracker()
            {
                _ = ProgramFixture.Root;
                var program = Path.Combine(Directory.CreateTempSubdirectory().FullName, "SmartEyeTracker");
                File.Copy("/bin/sleep", program);
                File.SetUnixFileMode(program, UnixFileMode.UserRead | UnixFileMode.UserExecute | UnixFileMode.UserWrite);
                _program = Process.Start(program, "300");
            }

            public void Dispose()
            {
                // The program lets go of the camera (as it does when it closes).
                ServiceContainer.GlobalInstance.GetService<IEyeGazeDeviceFactory>().CleanUpCameras(null);
                if (!_program.HasExited)
                    _program.Kill();
                _port.Dispose();
            }
        }

        /// <summary>
        /// The tracker's data port (UDP 5001) is one per computer, as the real tracker's is: test processes that run the
        /// Smart Eye camera at once (this and the other test assembly of eye gaze) take turns by this file's lock.
        /// </summary>
        internal static FileStream TakeSmartEyePort()
        {
            var end = DateTime.UtcNow.AddMinutes(5);
            while (true)
            {
                try
                {
                    return new FileStream(Path.Combine(Path.GetTempPath(), "smarteye-udp-5001.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException) when (DateTime.UtcNow < end)
                {
                    Thread.Sleep(100);
                }
            }
        }

        private readonly EyeGazeAccessMethod _eyeGaze = new EyeGazeAccessMethod { SelectedCamera = EyeGazeCameraType.SmartEye, SelectedEyeType = EyeGazeEyeType.Both, IlluminationMode = IlluminationMode.HighIr };

        public AccessTests()
        {
            // The user's eye gaze settings name the camera (as the settings screen saves them).
            GridApp.User.Settings.AccessSettings.AccessMethods.Add(_eyeGaze);
            GridApp.User.Save();
        }

        public void Dispose()
        {
            GridApp.User.Settings.AccessSettings.AccessMethods.Remove(_eyeGaze);
            GridApp.User.Save();
        }

        private static EyeGazeAdvancedMonitorInfoContentViewModel Info(HeadlessGridWindow window, int x, int y) =>
            (EyeGazeAdvancedMonitorInfoContentViewModel)window.Viewer.Grid.Cells.Single(c => c.Column == x && c.Row == y).Content.CaptionAndImageContent;

        /// <summary>The user looks at the screen (at a point of it) until the condition holds (the camera sends what it sees as it sees it).</summary>
        private static void LookUntil(bool eyesOpen, Func<bool> condition, Func<string> describe, double x = 600, double y = 300) =>
            Assert.True(SpinWait.SpinUntil(() =>
            {
                se_standin_look(1, x, y, 0.65, eyesOpen ? 1 : 0);
                Thread.Sleep(50);
                return condition();
            }, TimeSpan.FromSeconds(20)), describe());

        /// <summary>The user looks at the middle of the cell (where the program's window shows it) until the condition holds.</summary>
        private static void LookAtCellUntil(HeadlessGridWindow window, int column, int row, bool eyesOpen, Func<bool> condition, Func<string> describe)
        {
            var bounds = window.Viewer.Grid.Cells.OfType<CellViewModel>().Single(c => c.Column == column && c.Row == row).ScreenBounds;
            LookUntil(eyesOpen, condition, describe, bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
        }

        [Fact]
        public async Task TheUserSelectsACellByDwellingOnItAndAnotherByBlinkingAtIt()
        {
            _eyeGaze.IsEnabled = true;
            _eyeGaze.Timeout = TimeSpan.FromSeconds(0.5);
            GridApp.User.Save();
            var mark = PlugInGrids.LogMark;
            using (var window = await OpenAsync("EyeGazeDwell", Cell(0, 0, "Left", Command("Speech.SpeakNow", "text=Left")), Cell(1, 0, "Dwelt on", Command("Speech.SpeakNow", "text=Dwelt on"))))
                LookAtCellUntil(window, 1, 0, true, () => PlugInGrids.LogSince(mark).Contains("Speaking 'Dwelt on'"), () => PlugInGrids.LogSince(mark));

            // The user blinks to select: looking alone selects nothing, a blink of half a second selects the cell looked at.
            _eyeGaze.SelectionMethod = ScreenSelectionMethod.Blink;
            GridApp.User.Save();
            using (var window = await OpenAsync("EyeGazeBlink", Cell(0, 0, "Blinked at", Command("Speech.SpeakNow", "text=Blinked at")), Cell(1, 0, "Right", Command("Speech.SpeakNow", "text=Right"))))
            {
                mark = PlugInGrids.LogMark;
                var looked = DateTime.UtcNow;
                LookAtCellUntil(window, 0, 0, true, () => DateTime.UtcNow - looked > TimeSpan.FromSeconds(1), () => "");
                var closed = DateTime.UtcNow;
                LookAtCellUntil(window, 0, 0, false, () => DateTime.UtcNow - closed > TimeSpan.FromSeconds(0.5), () => "");
                Assert.DoesNotContain("Speaking 'Blinked at'", PlugInGrids.LogSince(mark));
                LookAtCellUntil(window, 0, 0, true, () => PlugInGrids.LogSince(mark).Contains("Speaking 'Blinked at'"), () => PlugInGrids.LogSince(mark));
            }
        }

        [Fact]
        public async Task UnderComputerControlTheGazeOffTheWindowMovesTheMouseAndADwellThereClicks()
        {
            _eyeGaze.IsEnabled = true;
            _eyeGaze.Timeout = TimeSpan.FromSeconds(0.5);
            _eyeGaze.ComputerControlAccess = ComputerControlAccess.MouseMoveWithClicks;
            GridApp.User.Save();
            var desktop = (ComputerControlImplementation)ServiceContainer.GlobalInstance.GetService<IComputerControlImplementation>();
            using var window = await OpenGridAsync("EyeGazeComputerControl", ComputerControlGrid(Cell(0, 0, "Dwell to click", Command("ComputerControl.MouseClickOnDwell"))));
            var sent = desktop.Input.Count;

            // Above the program's window (a bar along the foot of the screen) the gaze moves the mouse; with no click waiting, a dwell does nothing.
            var looked = DateTime.UtcNow;
            LookUntil(true, () => DateTime.UtcNow - looked > TimeSpan.FromSeconds(1.5) && desktop.MousePointer.Position == new Int32Point(900, 200),
                () => $"The mouse is at {desktop.MousePointer.Position}", 900, 200);
            Assert.Equal(sent, desktop.Input.Count);

            // The user dwells on the cell: the next dwell on the desktop clicks where the user looks.
            LookAtCellUntil(window, 0, 0, true, () => window.Viewer.HasPendingComputerControlAction(AccessDeviceType.EyeGaze), () => "No click is waiting");
            LookUntil(true, () => desktop.Input.Count > sent, () => $"The mouse is at {desktop.MousePointer.Position}", 500, 300);
            Assert.Matches("^Left click at (499|500),(299|300)$", desktop.Input[sent]);
        }

        [Fact]
        public async Task UnderComputerControlWithSwitchToClickASwitchPressClicksAtThePointer()
        {
            // The user's switch is the keyboard's A key, the eye gaze's accept switch.
            var switches = GridApp.ComputerSettings.AccessDevicesSettings.Switches;
            var (adapter, mappings) = (switches.AdapterType, switches.KeyboardMappings);
            switches.AdapterType = SwitchAdapterType.Keyboard;
            switches.KeyboardMappings = new KeyboardMappingCollection(new[] { (int)'A' });
            _eyeGaze.IsEnabled = true;
            _eyeGaze.AcceptSwitch = new SwitchIdentifier(1);
            _eyeGaze.ComputerControlAccess = ComputerControlAccess.Switch;
            GridApp.User.Save();
            try
            {
                var desktop = (ComputerControlImplementation)ServiceContainer.GlobalInstance.GetService<IComputerControlImplementation>();
                using var window = await OpenGridAsync("EyeGazeSwitchToClick", ComputerControlGrid());
                var sent = desktop.Input.Count;

                // The user looks above the program's window and presses the switch.
                LookUntil(true, () => desktop.MousePointer.Position == new Int32Point(800, 250), () => $"The mouse is at {desktop.MousePointer.Position}", 800, 250);
                KeyboardHook.Read(new StringReader("a"));
                Assert.True(SpinWait.SpinUntil(() => desktop.Input.Count > sent, TimeSpan.FromSeconds(10)), "Nothing was clicked");
                Assert.Equal("Left click at 800,250", desktop.Input[sent]);
            }
            finally
            {
                (switches.AdapterType, switches.KeyboardMappings) = (adapter, mappings);
            }
        }

        [Fact]
        public async Task UnderComputerControlWithBlinkToClickABlinkClicksAtThePointer()
        {
            _eyeGaze.IsEnabled = true;
            _eyeGaze.ComputerControlAccess = ComputerControlAccess.Blink;
            GridApp.User.Save();
            var desktop = (ComputerControlImplementation)ServiceContainer.GlobalInstance.GetService<IComputerControlImplementation>();
            using var window = await OpenGridAsync("EyeGazeBlinkToClick", ComputerControlGrid());
            var sent = desktop.Input.Count;

            // The user looks above the program's window, then blinks (0.8 s, within a blink's bounds) there; a blink the camera
            // missed under load is blinked again.
            var looked = DateTime.UtcNow;
            LookUntil(true, () => DateTime.UtcNow - looked > TimeSpan.FromSeconds(1) && desktop.MousePointer.Position == new Int32Point(700, 150),
                () => $"The mouse is at {desktop.MousePointer.Position}", 700, 150);
            for (var blinks = 0; blinks < 3 && desktop.Input.Count == sent; blinks++)
            {
                var closed = DateTime.UtcNow;
                LookUntil(false, () => DateTime.UtcNow - closed > TimeSpan.FromSeconds(0.8), () => "", 700, 150);
                var opened = DateTime.UtcNow;
                LookUntil(true, () => desktop.Input.Count > sent || DateTime.UtcNow - opened > TimeSpan.FromSeconds(3), () => "", 700, 150);
            }
            Assert.True(desktop.Input.Count > sent, "Nothing was clicked");
            Assert.Equal("Left click at 700,150", desktop.Input[sent]);
        }

        [Fact]
        public async Task UnderComputerControlWithZoomARestOffTheWindowZoomsTheDesktopAndARestInTheZoomClicksThePointItShows()
        {
            _eyeGaze.IsEnabled = true;
            _eyeGaze.ComputerControlAccess = ComputerControlAccess.DesktopZoom;
            _eyeGaze.DesktopZoomTime = TimeSpan.FromSeconds(0.5);
            GridApp.User.Save();
            var desktop = (ComputerControlImplementation)ServiceContainer.GlobalInstance.GetService<IComputerControlImplementation>();
            using var window = await OpenGridAsync("EyeGazeZoom", ComputerControlGrid(Cell(0, 0, "Zoom", Command("Speech.SpeakNow", "text=Zoom"))));
            var (sent, mark) = (desktop.Input.Count, PlugInGrids.LogMark);

            // A rest above the program's window zooms the desktop around it: a quarter of the screen's height about it shows the desktop
            // there six times larger.
            LookUntil(true, () => PlugInGrids.LogSince(mark).Contains("Zoom on the desktop:"), () => PlugInGrids.LogSince(mark), 900, 300);
            Assert.Matches("Zoom on the desktop: 90x90 at (854|855),(254|255)", PlugInGrids.LogSince(mark));
            Assert.Equal(sent, desktop.Input.Count);

            // A rest in the zoom, right of and below its middle, clicks the desktop point the zoom shows there; the zoom ends.
            LookUntil(true, () => desktop.Input.Count > sent, () => PlugInGrids.LogSince(mark), 1080, 390);
            Assert.Matches("^Left click at 9(2[89]|3[01]),31[3-6]$", desktop.Input[sent]);
            Assert.Contains("Zoom on the desktop ended", PlugInGrids.LogSince(mark));
        }

        [Fact]
        public async Task TheDistanceAndEyeCellsShowWhatTheCameraMeasures()
        {
            using var window = await OpenAsync("EyeGazePosition",
                SpecialCell(0, 0, "LiveCell", "Settings.Distance", "Unit=Metric"),
                SpecialCell(1, 0, "LiveCell", "Settings.Distance", "Unit=Imperial"),
                SpecialCell(2, 0, "LiveCell", "Settings.EyeVisibility", "EyeType=Left"),
                SpecialCell(3, 0, "LiveCell", "Settings.EyeVisibility", "EyeType=Right"));

            LookUntil(true, () => Info(window, 0, 0).DisplayText == "65cm" && Info(window, 2, 0).DisplayText != null,
                () => $"Distance {Info(window, 0, 0).DisplayText}, left eye {Info(window, 2, 0).DisplayText}");
            Assert.Equal("25in", Info(window, 1, 0).DisplayText);
            Assert.Equal("95", Info(window, 2, 0).DisplayText);
            Assert.Equal("95", Info(window, 3, 0).DisplayText);

            // The user closes the eyes: the camera no longer sees them.
            LookUntil(false, () => Info(window, 2, 0).DisplayText == null && Info(window, 3, 0).DisplayText == null,
                () => $"Left eye {Info(window, 2, 0).DisplayText}, right eye {Info(window, 3, 0).DisplayText}");
        }

        [Fact]
        public async Task TheMonitorCellShowsTheCamerasMonitorsWhichShowWhetherTheEyesAreSeen()
        {
            using var window = await OpenAsync("EyeGazeMonitor",
                SpecialCell(0, 0, "LiveCell", "Settings.EyeGazeMonitor"),
                SpecialCell(1, 0, "LiveCell", "Settings.Distance"),
                Cell(2, 0, "Next monitor", Command("Settings.EyeGazeVideoMonitorToggleCommandId", "action=Cycle")));
            var monitor = (EyeGazeMonitorLiveCellViewModel)window.Viewer.Grid.Cells.Single(c => c.Column == 0 && c.Row == 0).Content;
            EyeGazeCustomMonitorViewModel Shown() => monitor.EyeGazeCustomMonitor as EyeGazeCustomMonitorViewModel;
            LookUntil(true, () => Info(window, 1, 0).DisplayText != null, () => "The camera did not connect");

            // The camera's first monitor, its advanced one (the eyes), follows the user's eyes.
            LookUntil(false, () => Shown()?.MonitorType == EyeGazeMonitorType.EyesMonitor && !Shown().EyesFound, () => $"{Shown()?.MonitorType} still sees the eyes");
            Assert.Equal("No eyes detected", Shown().WarningMessage);
            LookUntil(true, () => Shown().EyesFound, () => "The eyes are not seen");
            Assert.Null(Shown().WarningMessage);

            // So does the next, its video monitor (shown as the face here).
            window.Execute("Next monitor");
            LookUntil(false, () => Shown()?.MonitorType == EyeGazeMonitorType.FaceMonitor && !Shown().EyesFound, () => $"{Shown()?.MonitorType} still sees the eyes");
        }

        [Fact]
        public async Task ACalibrationLookedBesideItsTargetsIsGradedBadSoImprovingItShowsTheTargetsAgain()
        {
            _eyeGaze.CalibrationPattern = EyeGazeCalibrationPattern.FourPoint;
            GridApp.User.Save();
            using var window = await OpenAsync("EyeGazeCalibration",
                SpecialCell(0, 0, "LiveCell", "Settings.Distance"),
                Cell(1, 0, "Calibrate", Command("SettingsCalibrateEyeGaze")),
                Cell(2, 0, "Improve", Command("SettingsImproveEyeGazeCalibration")));
            LookUntil(true, () => Info(window, 0, 0).DisplayText != null, () => "The camera did not connect");

            // The user looks 400 px right of each target the calibration shows.
            var mark = PlugInGrids.LogMark;
            using var calibrated = new CancellationTokenSource();
            var user = Task.Run(() =>
            {
                while (!calibrated.IsCancellationRequested)
                {
                    var target = Regex.Matches(PlugInGrids.LogSince(mark), @"Calibration target \d+ at ([\d.]+),([\d.]+)").LastOrDefault();
                    if (target != null)
                        se_standin_look(1, double.Parse(target.Groups[1].Value) + 400, double.Parse(target.Groups[2].Value), 0.65, 1);
                    Thread.Sleep(20);
                }
            });
            window.Execute("Calibrate");
            Assert.True(PlugInGrids.WaitForLogSince(mark, "Notification: Calibration process complete"), PlugInGrids.LogSince(mark));

            mark = PlugInGrids.LogMark;
            window.Execute("Improve");
            Assert.True(PlugInGrids.WaitForLogSince(mark, "Calibration target"), PlugInGrids.LogSince(mark));
            calibrated.Cancel();
            await user;
        }

        [Fact]
        public async Task AnEyeTechCameraShowsItsCalibrationTargetsAndGivesTheGazeInScreenPixels()
        {
            eyetech_standin_plug(1);
            _eyeGaze.SelectedCamera = EyeGazeCameraType.EyeTech;
            GridApp.User.Save();
            using var window = await OpenAsync("EyeTech", Cell(0, 0, "Calibrate", Command("SettingsCalibrateEyeGaze")));
            // The camera as the eye gaze input takes it from the program.
            using var camera = ServiceContainer.GlobalInstance.GetService<IEyeGazeDeviceFactory>().CreateEyeGazeDevice(_eyeGaze);
            var gaze = new SyreVan.Common.Point(double.NaN, double.NaN);
            camera.FrameReceived += (s, e) => gaze = e.GazePoint;
            Eventually(() => camera.Status == EyeGazeDeviceStatus.Connected, () => $"The camera is {camera.Status}");

            // The user looks at each target the calibration shows (the camera sees the gaze in percent of the screen).
            var mark = PlugInGrids.LogMark;
            using var calibrated = new CancellationTokenSource();
            var user = Task.Run(() =>
            {
                while (!calibrated.IsCancellationRequested)
                {
                    var target = Regex.Matches(PlugInGrids.LogSince(mark), @"Calibration target \d+ at ([\d.]+),([\d.]+)").LastOrDefault();
                    if (target != null)
                        eyetech_standin_look(1, float.Parse(target.Groups[1].Value) / 19.2f, float.Parse(target.Groups[2].Value) / 10.8f, 55);
                    Thread.Sleep(20);
                }
            });
            window.Execute("Calibrate");
            Assert.True(PlugInGrids.WaitForLogSince(mark, "Notification:"), PlugInGrids.LogSince(mark));
            calibrated.Cancel();
            await user;
            Assert.Contains(" at 192,108", PlugInGrids.LogSince(mark));

            // Then a quarter across, half down the screen.
            Eventually(() => { eyetech_standin_look(1, 25, 50, 55); Thread.Sleep(50); return Math.Abs(gaze.X - 480) < 1 && Math.Abs(gaze.Y - 540) < 1; }, () => $"Gaze at {gaze}");
        }

        [Fact]
        public async Task TheTrackStatusCellSaysHowWellTheCameraSeesTheEyes()
        {
            // The eye gaze user asks how the camera sees them.
            _eyeGaze.IsEnabled = true;
            GridApp.User.Save();
            using var window = await OpenAsync("EyeGazeTrackStatus",
                SpecialCell(0, 0, "LiveCell", "Settings.EyeVisibility"),
                Cell(1, 0, "How am I seen", Command("Settings.SpeakTrackStatus")));

            LookUntil(true, () => Info(window, 0, 0).DisplayText != null, () => "The camera did not see the eyes");
            var mark = PlugInGrids.LogMark;
            window.Execute("How am I seen");
            Assert.True(PlugInGrids.WaitForLogSince(mark, "Speaking 'Both eyes visibility is good and distance is "), PlugInGrids.LogSince(mark));

            LookUntil(false, () => Info(window, 0, 0).DisplayText == null, () => "The camera still sees the eyes");
            mark = PlugInGrids.LogMark;
            window.Execute("How am I seen");
            Assert.True(PlugInGrids.WaitForLogSince(mark, "Speaking 'Both eyes visibility is poor and distance is "), PlugInGrids.LogSince(mark));
        }

        [Fact]
        public async Task TheIlluminationCellSwitchesTheCameraToReducedInfraredAndBack()
        {
            // The cell shows where the user reaches the grids by eye gaze.
            _eyeGaze.IsEnabled = true;
            GridApp.User.Save();
            using var window = await OpenAsync("EyeGazeIllumination",
                SpecialCell(0, 0, "LiveCell", "Settings.IlluminationMode"),
                Cell(1, 0, "Reduced infrared", Command("Settings.IlluminationMode")));
            var illumination = window.Viewer.Grid.Cells.Single(c => c.Column == 0 && c.Row == 0).Content;
            Eventually(() => !illumination.IsEmpty && se_standin_illumination_mode() == (int)IlluminationMode.HighIr, () => "The camera did not connect in high infrared");
            Assert.Equal("High", illumination.CaptionAndImageContent.Caption);

            window.Execute("Reduced infrared");
            Eventually(() => se_standin_illumination_mode() == (int)IlluminationMode.LowIr, () => "The camera's illumination stayed high");
            Assert.Equal("Low", illumination.CaptionAndImageContent.Caption);
            // For the session only: the user's settings keep their illumination.
            Assert.Equal(IlluminationMode.HighIr, GridApp.User.Settings.AccessSettings.AccessMethods.OfType<EyeGazeAccessMethod>().Single().IlluminationMode);

            window.Execute("Reduced infrared");
            Eventually(() => se_standin_illumination_mode() == (int)IlluminationMode.HighIr, () => "The camera's illumination stayed low");
            Assert.Equal("High", illumination.CaptionAndImageContent.Caption);
        }

        [Fact]
        public async Task TheIlluminationCellTogglesForAUserWithoutEyeGaze()
        {
            // The user reaches the grids by touch alone.
            GridApp.User.Settings.AccessSettings.AccessMethods.Remove(_eyeGaze);
            GridApp.User.Save();
            using var window = await OpenAsync("NoEyeGazeIllumination", Cell(0, 0, "Reduced infrared", Command("Settings.IlluminationMode")));

            window.Execute("Reduced infrared");
            Assert.Equal(IndicatorStatus.ActiveSecondary, window.Viewer.GetIndicatorStatus(SetIlluminationModeToggleCommandDefinition.Instance));
            window.Execute("Reduced infrared");
            Assert.Equal(IndicatorStatus.Normal, window.Viewer.GetIndicatorStatus(SetIlluminationModeToggleCommandDefinition.Instance));
        }
    }
}
