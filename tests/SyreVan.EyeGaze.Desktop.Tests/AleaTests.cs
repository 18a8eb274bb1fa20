/*
 * Checks the Alea driver through the program's factory. A gaze frame and a blink are driven from
 * Tracker and checked in screen pixels. A calibration with app-drawn targets is checked as valid,
 * with five targets and no bad points. The monitor's frame is checked for both eyes, a normalized
 * eye position and the distance.
 */
using System.Linq;
using Alea.Api;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;
using Point = SyreVan.Common.Point;

namespace SyreVan.EyeGaze.Desktop.Tests
{
    public class AleaTests : DriverTestBase
    {
        [Fact]
        public void Streams_the_users_fixations_and_blinks()
        {
            Settings.UseBlinkDetection = true;
            var camera = Connect(EyeGazeCameraType.Alea);
            Point? blink = null;
            camera.BlinkDetected += (s, e) => blink = e.Value;

            // Tracker.Look is repeated until a frame with a gaze arrives, and only after that is
            // the blink sent.
            var frame = NextFrame(camera, f => f.GazeFound, () => Tracker.Look(700, 300));
            Tracker.Blink(650, 320, 500);

            Assert.Equal(new Point(700, 300), frame.GazePoint);
            Assert.Equal(new Point(650, 320), blink);
        }

        [Fact]
        public void Calibrates_on_targets_it_draws_and_scores_them()
        {
            var camera = Connect(EyeGazeCameraType.Alea);
            // Each target the calibration window shows is looked at exactly at its pixel position,
            // cast to int.
            FollowTargets(p => Tracker.Look((int)p.X, (int)p.Y));

            using var process = Service.GetCalibrationProcess(false, Settings);
            process.Calibrate();

            Assert.Equal(CalibrationResult.ValidCalibration, process.Result);
            Assert.Equal(5, Tracker.Targets.Count);
            Assert.All(process.GetDetailedResults(), r => Assert.False(r.IsBad));
        }

        [Fact]
        public void Monitor_shows_where_the_camera_sees_the_eyes()
        {
            var camera = Connect(EyeGazeCameraType.Alea);
            var monitor = (ICustomEyeGazeMonitor)camera.Monitor;
            FrameEventArgs seen = null;
            monitor.FrameRefresh += (s, e) => seen = e;

            Tracker.EyesAt(0.4, 0.3, 0.5, 0.6, 0.3, 0.5);

            Assert.True(seen.LeftEyeFound && seen.RightEyeFound);
            Assert.Equal(0.7, seen.NormalizedLeftEye.Y, 3);
            Assert.Equal(0.5, seen.NormalizedDistance.Value, 3);
        }
    }
}
