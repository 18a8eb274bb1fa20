/*
 * Checks the EyeTech driver against eyetech_standin functions from StandIns, with tracker 1
 * plugged in before every test. The tests cover connecting with its firmware version and lights, a
 * five-target calibration followed by gaze streaming, and a second two-point calibration followed
 * by one-eye tracking. They also cover the grade of a calibration looked at off target, the
 * positioning guide when video is asked for, and the monitor's video size and distance. Gaze
 * reaches the tracker as percentages of the 1920x1080 screen.
 */
using System;
using System.Linq;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;
using static SyreVan.EyeGaze.Desktop.Tests.StandIns;
using Point = SyreVan.Common.Point;

namespace SyreVan.EyeGaze.Desktop.Tests
{
    public class EyeTechTests : DriverTestBase
    {
        public EyeTechTests()
        {
            // Runs before each test, because xUnit builds a new instance for every test.
            eyetech_standin_plug(1);
        }

        /// <summary>
        /// Turns pixels into percentages of the screen: (480, 540) becomes (25, 50), which is the
        /// look the tests send later.
        /// </summary>
        private static void LookAt(Point pixels) => eyetech_standin_look(1, (float)(pixels.X / Screen.Width * 100), (float)(pixels.Y / Screen.Height * 100), 55);

        [Fact]
        public void Connects_reports_its_firmware_and_switches_its_lights()
        {
            FirmwareEventArgs firmware = null;
            Factory.FirmwareDetected += (s, e) => firmware = e;

            var camera = Connect(EyeGazeCameraType.EyeTech);
            WaitUntil(() => firmware != null);
            // Switched off only after the firmware event has arrived; the asserts then read the
            // result back.
            camera.LightsStatus = false;

            Assert.Equal(new Version(1, 4, 2, 7), firmware.Version);
            Assert.Equal(0, eyetech_standin_indicator(0));
            Assert.False(camera.LightsStatus);
        }

        [Fact]
        public void Calibrates_on_app_drawn_targets_then_streams_the_gaze()
        {
            var camera = Connect(EyeGazeCameraType.EyeTech);
            FollowTargets(LookAt);

            using (var process = Service.GetCalibrationProcess(false, Settings))
            {
                process.Calibrate();
                Assert.Equal(CalibrationResult.Good, process.Result);
                Assert.Equal(5, process.GetDetailedResults().Count());
            }

            // 25% and 50% of 1920x1080 is (480, 540), which the asserts expect to one decimal
            // place.
            var frame = NextFrame(camera, f => f.GazeFound, () => eyetech_standin_look(1, 25, 50, 55));
            Assert.Equal(480, frame.GazePoint.X, 1);
            Assert.Equal(540, frame.GazePoint.Y, 1);
            Assert.True(frame.LeftEyeFound && frame.RightEyeFound);
        }

        [Fact]
        public void After_the_two_point_calibration_the_gaze_of_one_eye_alone_is_where_it_looks()
        {
            var camera = Connect(EyeGazeCameraType.EyeTech);
            FollowTargets(LookAt);
            // The first calibration uses the Settings as they are; the two-point calibration is
            // then done on top of it.
            using (var first = Service.GetCalibrationProcess(false, Settings))
                first.Calibrate();
            Settings.CalibrationPattern = EyeGazeCalibrationPattern.TwoPointImprovePrecision;
            using (var process = Service.GetCalibrationProcess(false, Settings))
            {
                process.Calibrate();
                Assert.Equal(CalibrationResult.CustomCalibrationSaved, process.Result);
            }

            camera.SetTrackingType(EyeGazeEyeType.Left);
            // Only frames without the right eye count, which shows that the left-eye setting has
            // taken effect.
            var frame = NextFrame(camera, f => f.GazeFound && !f.RightEyeFound, () => eyetech_standin_look(1, 25, 50, 55));
            Assert.Equal(480, frame.GazePoint.X, 1);
            Assert.Equal(540, frame.GazePoint.Y, 1);
        }

        [Fact]
        public void A_calibration_looking_beside_the_targets_is_graded_fair_or_poor_by_its_error()
        {
            Connect(EyeGazeCameraType.EyeTech);
            // Every target is looked at 20 percentage points to its right, which is 384 pixels on
            // the 1920-wide screen.
            FollowTargets(p => eyetech_standin_look(1, (float)(p.X / Screen.Width * 100) + 20, (float)(p.Y / Screen.Height * 100), 55));

            using var process = Service.GetCalibrationProcess(false, Settings);
            process.Calibrate();

            Assert.Equal(CalibrationResult.Fair, process.Result);
            Assert.All(process.GetDetailedResults(), r => Assert.True(r.IsBad));
        }

        [Fact]
        public void Without_a_screen_for_video_the_positioning_guide_shows_the_users_eyes()
        {
            var camera = Connect(EyeGazeCameraType.EyeTech);
            // Video is asked for, yet the guide is expected to turn out as the face monitor, with
            // no warning.
            var options = new EyeGazeMonitorDisplayOptions { RequestedType = EyeGazeMonitorType.VideoMonitor };

            using var guide = (EyeGazeCustomMonitorViewModel)Service.CreateMonitorViewModel(camera.Monitor, options);
            NextFrame(camera, f => f.LeftEyeFound, () => eyetech_standin_look(1, 50, 50, 55));
            WaitUntil(() => guide.EyesFound && guide.MonitorFrame != null);

            Assert.Equal(EyeGazeMonitorType.FaceMonitor, guide.MonitorType);
            Assert.Null(guide.WarningMessage);
        }

        [Fact]
        public void Monitor_shows_the_cameras_video_and_the_users_distance()
        {
            var camera = Connect(EyeGazeCameraType.EyeTech);
            var monitor = (IVideoEyeGazeMonitor)camera.Monitor;
            VideoMonitorFrameArgs video = null;
            monitor.VideoMonitorFrameReceived += (s, e) => video = e;

            // Waits for a frame that carries a distance; the video event is awaited separately,
            // since it arrives on its own.
            var frame = NextFrame(camera, f => f.NormalizedDistance.HasValue, () => eyetech_standin_look(1, 50, 50, 61));
            WaitUntil(() => video != null);

            Assert.Equal(0.5, frame.NormalizedDistance.Value, 2);
            Assert.Equal(160, video.Width);
            Assert.Equal(120, video.Height);
        }
    }
}
