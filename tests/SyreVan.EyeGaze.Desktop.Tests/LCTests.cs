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
            Assert.False(NextFrame(camera, f => true, () => lc_standin_look(0, 0, 0)).GazeFound);
        }
    }
}
