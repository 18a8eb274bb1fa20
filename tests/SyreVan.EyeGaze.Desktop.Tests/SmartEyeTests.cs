using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Desktop.SmartEye;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Monitor;
using static SyreVan.EyeGaze.Desktop.Tests.StandIns;

namespace SyreVan.EyeGaze.Desktop.Tests
{
    /// <summary>The Smart Eye tracker program stands as a process named SmartEyeTracker.</summary>
    public class SmartEyeTests : DriverTestBase
    {
        private readonly FileStream _port = TakeSmartEyePort();

        public SmartEyeTests()
        {
            StartProcessNamed("SmartEyeTracker");
        }

        public override void Dispose()
        {
            // The lock is released only after the base teardown, so a waiting test process gets
            // the port once this one's driver has been disposed.
            base.Dispose();
            _port.Dispose();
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
                    // Opening with FileShare.None fails with an IOException while another process
                    // holds the file. The filter retries every 100 ms until five minutes have
                    // passed; after that, the IOException escapes to the caller.
                    return new FileStream(Path.Combine(Path.GetTempPath(), "smarteye-udp-5001.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException) when (DateTime.UtcNow < end)
                {
                    Thread.Sleep(100);
                }
            }
        }

        [Fact]
        public void Streams_the_gaze_over_udp_and_measures_the_user_for_the_advanced_monitor()
        {
            Settings.IlluminationMode = IlluminationMode.HighIr;
            var camera = Connect(EyeGazeCameraType.SmartEye);
            var monitor = (IAdvancedCustomMonitor)camera.Monitor;
            AdvancedFrameEventArgs advanced = null;
            monitor.AdvancedMonitorFrame += (s, e) => advanced = e;

            var frame = NextFrame(camera, f => f.GazeFound, () => se_standin_look(1, 600, 300, 0.65, 1));

            // Gaze comes back at the point looked at, to three decimal places. The 0.65 distance
            // sent is reported as 0.5 normalized here and as 65 by the advanced monitor.
            Assert.Equal(600, frame.GazePoint.X, 3);
            Assert.Equal(300, frame.GazePoint.Y, 3);
            Assert.Equal(0.5, frame.NormalizedDistance.Value, 3);
            WaitUntil(() => advanced != null);
            Assert.Equal(65, advanced.Distance.Value);
            Assert.Equal((int)IlluminationMode.HighIr, se_standin_illumination_mode());
            Assert.True(Factory.SupportsSettingIlluminationMode(EyeGazeCameraType.SmartEye));
        }

        [Fact]
        public void Without_a_connection_to_the_tracker_the_illumination_mode_is_unknown()
        {
            // With the RPC connection dropped, the mode is reported as null rather than as any
            // default mode.
            SEWrapper.DisconnectRpcService();

            Assert.Null(SEWrapper.GetIlluminationMode());
        }

        [Fact]
        public void Calibrates_on_app_drawn_targets_and_scores_them()
        {
            Settings.SelectedEyeType = EyeGazeEyeType.Both;
            Settings.CalibrationPattern = EyeGazeCalibrationPattern.FourCorner;
            var camera = Connect(EyeGazeCameraType.SmartEye);
            FollowTargets(p => se_standin_look(1, p.X, p.Y, 0.65, 1));

            using var process = Service.GetCalibrationProcess(false, Settings);
            process.Calibrate();
            process.CalculateCalibration().Wait();
            var results = process.GetDetailedResults().ToList();

            Assert.Equal(CalibrationResult.Completed, process.Result);
            // FourCorner gives four targets, each scored once; the calculation also writes the
            // calibration file into the settings' folder.
            Assert.Equal(4, results.Count);
            Assert.All(results, r => Assert.False(r.IsBad));
            Assert.True(File.Exists(Path.Combine(Settings.CalibrationsFolder, "SmartEye Calibration")));
        }

        [Fact]
        public void Cancelling_while_a_target_is_fixated_ends_the_calibration_as_cancelled()
        {
            var calibrator = (IClientControlledCalibrator)Connect(EyeGazeCameraType.SmartEye).Calibrator;
            var results = new BlockingCollection<CalibrationResult>();
            calibrator.CalibrationResultReceived += (s, r) => results.Add(r);
            FollowTargets(p => calibrator.CancelCalibration());

            using var process = Service.GetCalibrationProcess(false, Settings);
            process.Calibrate();

            Assert.Equal(CalibrationResult.Canceled, process.Result);
            // The calibrator raises two results after the cancel. The first is taken unchecked and
            // the second must be Canceled, each within ten seconds.
            Assert.True(results.TryTake(out _, 10000));
            Assert.True(results.TryTake(out var calibratorResult, 10000));
            Assert.Equal(CalibrationResult.Canceled, calibratorResult);
        }

        [Fact]
        public void A_calibration_with_the_eyes_closed_cannot_be_calculated_and_fails()
        {
            Settings.CalibrationPattern = EyeGazeCalibrationPattern.ThreeCorner;
            Connect(EyeGazeCameraType.SmartEye);
            FollowTargets(p => se_standin_look(1, p.X, p.Y, 0.65, 0));

            using var process = Service.GetCalibrationProcess(false, Settings);
            process.Calibrate();
            process.CalculateCalibration().Wait();

            // With every sample sent with the eyes closed, the calculation fails and leaves no
            // per-target results.
            Assert.Equal(CalibrationResult.Failed, process.Result);
            Assert.Empty(process.GetDetailedResults());
        }
    }
}
