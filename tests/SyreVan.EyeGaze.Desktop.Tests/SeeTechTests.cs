using System;
using System.IO;
using SyreVan.Common;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;
using static SyreVan.EyeGaze.Desktop.Tests.StandIns;

namespace SyreVan.EyeGaze.Desktop.Tests
{
    /// <summary>SeeTech's program stands as a process named SeeTech, installed where the driver looks for it.</summary>
    public class SeeTechTests : DriverTestBase
    {
        /// <summary>
        /// The " (x86)" suffix is removed, so a 32-bit process uses the same folder as a 64-bit
        /// one.
        /// </summary>
        private readonly string _exe = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles).Replace(" (x86)", ""), "SeeTech\\SeeTech.exe");

        public SeeTechTests()
        {
            // Any runnable file serves here, so /bin/true is copied over any earlier copy and made
            // executable for the user.
            File.Copy("/bin/true", _exe, true);
            File.SetUnixFileMode(_exe, UnixFileMode.UserRead | UnixFileMode.UserExecute | UnixFileMode.UserWrite);
            StartProcessNamed("SeeTech");
            Settings.CalibrationDisplay = EyeGazeCalibrationDisplay.Manufacturer;
            Settings.CalibrationPattern = EyeGazeCalibrationPattern.Tobii_Nine_Point;
            Settings.UseBlinkDetection = true;
        }

        public override void Dispose()
        {
            base.Dispose();
            File.Delete(_exe);
        }

        [Fact]
        public void Calibrates_on_its_own_screen_then_streams_gaze_and_blinks()
        {
            var camera = Connect(EyeGazeCameraType.SeeTech);
            seetech_standin_look(1, 300, 200);
            using (var process = Service.GetCalibrationProcess(false, Settings))
            {
                process.Calibrate();
                Assert.Equal(CalibrationResult.ValidCalibration, process.Result);
            }
            Point? blink = null;
            camera.BlinkDetected += (s, e) => blink = e.Value;

            var frame = NextFrame(camera, f => f.GazeFound, () => seetech_standin_look(1, 800, 450));
            seetech_standin_blink();
            WaitUntil(() => blink != null);

            Assert.Equal(new Point(800, 450), frame.GazePoint);
            Assert.Equal(3, seetech_standin_calibration_type());
        }

        [Fact]
        public void A_calibration_without_the_users_gaze_fails_and_the_monitor_is_the_programs_own()
        {
            var camera = Connect(EyeGazeCameraType.SeeTech);
            seetech_standin_look(0, 0, 0);
            using var process = Service.GetCalibrationProcess(false, Settings);
            process.Calibrate();
            var monitor = (IAutoEyeGazeMonitor)camera.Monitor;
            monitor.SetPosition(new Rect(0, 0, 800, 800), centre: true);

            Assert.Equal(CalibrationResult.Failed, process.Result);
            // Asking for 800 by 800 leaves the window at 800 by 600: the monitor keeps its own
            // size rather than the one requested.
            Assert.Equal(new Size(800, 600), monitor.ActualSize);
        }
    }
}
