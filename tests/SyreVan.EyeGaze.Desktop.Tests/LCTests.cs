/*
 * Checks the LC driver calibrating on the manufacturer's own display, driven through lc_standin
 * functions from StandIns. The tests cover a valid calibration followed by gaze in screen pixels,
 * the chosen target count and size reaching the tracker, and a calibration the user escapes, which
 * fails.
 */
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using static SyreVan.EyeGaze.Desktop.Tests.StandIns;
using Point = SyreVan.Common.Point;

namespace SyreVan.EyeGaze.Desktop.Tests
{
    public class LCTests : DriverTestBase
    {
        [Fact]
        public void Calibrates_on_the_trackers_own_screen_then_streams_the_gaze()
        {
            Settings.CalibrationDisplay = EyeGazeCalibrationDisplay.Manufacturer;
            var camera = Connect(EyeGazeCameraType.LC);

            using (var process = Service.GetCalibrationProcess(false, Settings))
            {
                process.Calibrate();
                Assert.Equal(CalibrationResult.ValidCalibration, process.Result);
            }

            var frame = NextFrame(camera, f => f.GazeFound, () => lc_standin_look(1, 1200, 640));
            Assert.Equal(new Point(1200, 640), frame.GazePoint);
            // The frame that follows lc_standin_look(0, 0, 0) is expected to carry no gaze.
            Assert.False(NextFrame(camera, f => true, () => lc_standin_look(0, 0, 0)).GazeFound);
        }

        [Fact]
        public void Calibrates_with_the_chosen_targets_count_and_size()
        {
            Settings.CalibrationDisplay = EyeGazeCalibrationDisplay.Manufacturer;
            Settings.CalibrationPattern = EyeGazeCalibrationPattern.Thirteen;
            Settings.CalibrationTargetSize = EyeGazeCalibrationTargetSize.Large;
            Connect(EyeGazeCameraType.LC);

            using (var process = Service.GetCalibrationProcess(false, Settings))
                process.Calibrate();

            // The Thirteen pattern is expected to reach the tracker as 13 points, and the Large
            // size as 6.
            Assert.Equal(13, lc_standin_calibration_points());
            Assert.Equal(6, lc_standin_target_diameter());
        }

        [Fact]
        public void A_calibration_the_user_escapes_fails()
        {
            Settings.CalibrationDisplay = EyeGazeCalibrationDisplay.Manufacturer;
            Connect(EyeGazeCameraType.LC);
            // Reset in finally, because the trackers are process-wide and a later test would
            // otherwise inherit the escape.
            lc_standin_escape_calibration(1);
            try
            {
                using var process = Service.GetCalibrationProcess(false, Settings);
                process.Calibrate();
                Assert.Equal(CalibrationResult.Failed, process.Result);
            }
            finally
            {
                lc_standin_escape_calibration(0);
            }
        }
    }
}
