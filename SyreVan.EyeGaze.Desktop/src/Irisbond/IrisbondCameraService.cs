/*
 * Provides the Irisbond eye gaze camera service. It creates one device and one calibrator at
 * construction and reuses them for every camera it builds. CreateCameraInternal extends the
 * process PATH with the Irisbond library folder and configures and starts the device when the
 * libraries exist. It then wraps the device, calibrator, monitor and optional blink detector into
 * an EyeGazeCamera. The other members advertise the supported options, and IsAvailable runs a
 * time-bounded background detection whose task is shared between callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using SyreVan.Services;
using SyreVan.Shared;

namespace SyreVan.EyeGaze.Desktop.Irisbond
{
    [ServiceUsage(typeof(IEyeGazeCameraService), ServiceLifetime.Singleton)]
    public class IrisbondCameraService : EyeGazeCameraServiceBase, IAutoDetectable
    {
        private readonly IrisbondDevice _device;
        private readonly IrisbondCalibrator _calibrator;
        /// <summary>
        /// Holds the latest detection task. It is reused while still running, so repeated
        /// IsAvailable calls do not start parallel probes.
        /// </summary>
        private Task<bool> _irisbondDetectionTask;

        public IrisbondCameraService(IHardwareEvents hardwareEvents) : base(hardwareEvents)
        {
            _device = new IrisbondDevice();
            _calibrator = new IrisbondCalibrator(_device);
        }

        protected override EyeGazeCamera CreateCameraInternal(IEyeGazeSettings eyeGazeAccessMethod, bool isComputerControl)
        {
            // PATH is extended first, before the library check and device start.
            SetApplicationPathEnvironmentalVariables();

            if (IrisbondWrapper.LibrariesExists == true)
            {
                // Smoothing and eye type are applied before Start.
                _device.Smoothing = ConvertSmoothingValue(eyeGazeAccessMethod.Smoothing);
                _device.SetTrackingType(eyeGazeAccessMethod.SelectedEyeType);
                _device.Start();
            }

            // Blink parameters are set even when the libraries are missing. The camera gets a
            // detector only when blink detection is enabled.
            if (eyeGazeAccessMethod.UseBlinkDetection)
            {
                _device.BlinkDetector.SetBlinkParameters(eyeGazeAccessMethod.BlinkTimeLowerBound, eyeGazeAccessMethod.BlinkTimeUpperBound);
            }

            return new EyeGazeCamera(_device,
                                     _calibrator,
                                     new IrisbondMonitor(_device),
                                     eyeGazeAccessMethod.UseBlinkDetection ? _device.BlinkDetector : null,
                                     _hardwareEvents);
        }

        /// <summary>
        /// Map from EyeGazeSmoothing enum to the rate integer used by the camera.
        /// </summary>
        private static int ConvertSmoothingValue(EyeGazeSmoothing smoothing)
        {
            // Stronger smoothing maps to more negative rates. Medium is 0, Low is 6, and
            // DeviceDefault or any other value is -1.
            return smoothing switch
            {
                EyeGazeSmoothing.VeryHigh => -3,
                EyeGazeSmoothing.High => -2,
                EyeGazeSmoothing.Medium => 0,
                EyeGazeSmoothing.Low => 6,
                _ => -1, // EyeGazeSmoothing.DeviceDefault
            };
        }

        public override void StopService()
        {
            // Stops the shared device, which every camera built by this service uses.
            _device.Stop(true);
        }

        public override IEnumerable<EyeGazeCalibrationSpeed> GetSupportedCalibrationSpeeds(bool isManufacturerCalibration)
        {
            // All five speeds are offered whether or not manufacturer calibration is used.
            yield return EyeGazeCalibrationSpeed.VerySlow;
            yield return EyeGazeCalibrationSpeed.Slow;
            yield return EyeGazeCalibrationSpeed.Normal;
            yield return EyeGazeCalibrationSpeed.Fast;
            yield return EyeGazeCalibrationSpeed.VeryFast;
        }

        public override IEnumerable<EyeGazeCalibrationPattern> SupportedCalibrationPatterns
        {
            get
            {
                yield return EyeGazeCalibrationPattern.OnePointCenter;
                yield return EyeGazeCalibrationPattern.TwoPoint;
                yield return EyeGazeCalibrationPattern.ThreePoint;
                yield return EyeGazeCalibrationPattern.FivePoint;
                yield return EyeGazeCalibrationPattern.NinePoint;
                yield return EyeGazeCalibrationPattern.SixteenPoint;
            }
        }

        public override IEnumerable<EyeGazeEyeType> SupportedEyeTypes
        {
            get
            {
                yield return EyeGazeEyeType.Binocular;
                yield return EyeGazeEyeType.Monocular;
                yield return EyeGazeEyeType.AlternatingMononocular;
            }
        }

        public override IEnumerable<EyeGazeCalibrationDisplay> SupportedCalibrationDisplays
        {
            get
            {
                // Offers both display lists; the calibrator shows Irisbond's own UI only in custom
                // mode.
                return ManufacturerCalibrationDisplays.Concat(CustomCalibrationDisplays);
            }
        }

        public override bool SupportsAutoAcceptTargets
        {
            get
            {
                // Reported only for Duo trackers, since the calibrator already forces auto-accept
                // for Hiru.
                return _device.TrackerType == IrisbondTrackerType.Duo;
            }
        }

        /// <summary>
        /// Update the PATH environmental variable to include the irisbond libraries.
        /// </summary>
        private static void SetApplicationPathEnvironmentalVariables()
        {
            // Reads the folder from machine scope but changes PATH only for this process.
            var irisbondLibrariesPath = Environment.GetEnvironmentVariable("IRISBOND_DUO_API_LIBRARIES", EnvironmentVariableTarget.Machine);
            var currentPath = Environment.GetEnvironmentVariable("PATH", EnvironmentVariableTarget.Process);

            // Skipped when the folder is unset or already on PATH. For example, PATH C:\a with
            // folder C:\b becomes C:\a;C:\b;.
            if (!string.IsNullOrWhiteSpace(irisbondLibrariesPath) && !currentPath.Contains(irisbondLibrariesPath))
            {
                if (!currentPath.EndsWith(";")) currentPath += ";";
                Environment.SetEnvironmentVariable("PATH", currentPath + irisbondLibrariesPath + ";", EnvironmentVariableTarget.Process);
            }
        }

        /// <summary>
        /// Peform a fast and safe test as to whether Irisbond devices are available.
        /// </summary>
        public bool IsAvailable()
        {
            Task<bool> detectTask;
            // Each call gets its own 5-second bound.
            Task timeoutTask = Task.Delay(TimeSpan.FromSeconds(5));

            // Locking on the device makes the check-and-create of the shared task atomic.
            lock (_device)
            {
                if (_irisbondDetectionTask == null || _irisbondDetectionTask.IsCompleted)
                {
                    _irisbondDetectionTask = Task.Run(() =>
                    {
                        // Probes with no known tracker type; any detected type other than None
                        // counts as available.
                        return IrisbondWrapper.LibrariesExists && IrisbondWrapper.TryDetectTrackerType(IrisbondTrackerType.None) != IrisbondTrackerType.None;
                    });
                }
                detectTask = _irisbondDetectionTask;
            }

            // Blocks the caller for up to 5 s. On timeout it returns false, while the probe keeps
            // running and is reused by the next call until it completes.
            if (Task.WhenAny(detectTask, timeoutTask).Result == timeoutTask)
            {
                SyreVan.Logger.Instance.Warn("Irisbond auto detection timed out");
                return false;
            }
            // The probe finished first; a faulted probe rethrows here as an AggregateException.
            return detectTask.Result;
        }
    }
}
