/*
 * Runs an Irisbond calibration with the target sequence driven by wrapper callbacks. Both entry
 * points record whether this is an improvement run and whether targets are auto-accepted. They
 * then run DoCalibration on the device's camera thread and wait for the wrapper to report the end
 * status. While the run is active, the callbacks turn wrapper coordinates into target events and
 * store per-point results on the shared device. The detailed-result and improvement queries later
 * read those stored results. KeyPressed resumes a paused step only when targets are not
 * auto-accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using SyreVan.EyeGaze.Desktop.UI.ViewModels;
using SyreVan.Services;
using SyreVan.Shared;
using Point = SyreVan.Common.Point;

namespace SyreVan.EyeGaze.Desktop.Irisbond
{
    /// <inheritdoc />
    /// <summary>
    /// Starts calibration using Irisbond
    /// </summary>
    [ServiceUsage(typeof(IEyeGazeCalibrator), ServiceLifetime.Singleton)]
    internal class IrisbondCalibrator : ClientControlledCalibratorBase, IHasDetailedCalibrationResults, ICanImproveCurrentCalibration
    {
        /// <summary>
        /// The device is the one owned by IrisbondCameraService. Its Results hold the last
        /// calibration's points, and its IgnoreMonitorFrames flag is raised for the whole run.
        /// </summary>
        private readonly IrisbondDevice _device;
        /// <summary>
        /// Target count of the last pattern run, set by DoCalibration. It is zero before any run.
        /// </summary>
        private int _pointCount;
        /// <summary>
        /// Starts at -1 so that the first new target position is reported as index 0.
        /// </summary>
        private int _currentPoint;
        /// <summary>
        /// True when existing point results were passed in. It selects StartImproveCalibration over
        /// a full calibration.
        /// </summary>
        private bool _improvement;
        /// <summary>
        /// When true, the wrapper runs without step-by-step pauses and KeyPressed does nothing.
        /// </summary>
        private bool _autoAcceptTargets;
        /// <summary>
        /// Last scaled target position. A callback with the same position only updates the fixation
        /// state.
        /// </summary>
        private Point _currentPosition;

        /// <summary>
        /// Per-point results are offered only for patterns with more than three targets, such as
        /// five, nine or sixteen.
        /// </summary>
        public bool DetailedCalibrationResultsSupported { get => (_pointCount > 3); }

        internal IrisbondCalibrator(IrisbondDevice device)
        {
            _device = device;
        }

        public override void CalibrateInternal(IEyeGazeSettings settings, System.Collections.Generic.IEnumerable<CalibrationPointResult> recalibrationPoints)
        {
            // A null or empty list means a full calibration; any point means an improvement run.
            _improvement = recalibrationPoints?.Any() == true;
            // Hiru trackers always auto-accept targets, whatever the setting says. On this path
            // the result is raised as an event rather than returned.
            _autoAcceptTargets = _device.TrackerType == IrisbondTrackerType.Hiru || settings.AutoAcceptTargets;
            FireCalibrationResultReceived(RequestCalibration(settings));
        }

        protected override CalibrationResult ClientControlledCalibrationTaskInternal(IEyeGazeSettings settings, Func<bool> isAnimating, System.Collections.Generic.IEnumerable<CalibrationPointResult> points)
        {
            // On the client-controlled path, auto-accept follows the setting alone, and the result
            // goes back to the base class.
            _improvement = points?.Any() == true;
            _autoAcceptTargets = settings.AutoAcceptTargets;
            return RequestCalibration(settings);
        }

        public override void KeyPressed()
        {
            //Some operators use the keyboard to accept the targets.
            if (!_autoAcceptTargets)
            {
                // In step-by-step mode the wrapper waits at each target, and a key press resumes
                // it.
                IrisbondWrapper.ResumeCalibration();
            }
        }

        /// <summary>
        /// Asks to start calibration on the camera thread and returns the result.
        /// </summary>
        /// <param name="settings">Eye gaze settings, specifying the calibration behavior</param>
        private CalibrationResult RequestCalibration(IEyeGazeSettings settings)
        {
            // Blocks until DoCalibration finishes on the camera thread, then passes its result
            // through.
            return _device.DoCalibrationOnCameraThread(() => DoCalibration(settings));
        }

        /// <summary>
        /// Drives the calibration process per the camera provider documentation.
        /// Irisbond autocalibration mode is not being used. Sequencing of targets are done on our side.
        /// </summary>
        /// <param name="settings">Eye gaze settings, specifying the calibration behavior</param>
        internal CalibrationResult DoCalibration(IEyeGazeSettings settings)
        {
            // Resets target tracking so that each run numbers its targets from 0.
            _currentPoint = -1;
            _currentPosition = default;

            _pointCount = GetCalibrationPattern(settings.CalibrationPattern);

            var result = CalibrationResult.Failure;
            // Total transition is the tracker's own transition plus the UI target-change
            // animation. For example, Normal speed gives 1 s plus the UI time.
            var transitionTime = GetTargetTransitionTime(settings.CalibrationSpeed).TotalSeconds;
            transitionTime += EyeGazeCalibrationTargetViewModel.GetTargetChangingTrasitionTime(settings).TotalSeconds;
            var fixationTime = GetFixationTime(settings.CalibrationSpeed);

            // Exposed in milliseconds; for example, Fast speed gives 0.75 s, which becomes 750.
            FixationTime = (int)(fixationTime * 1000);

            try
            {
                // Handlers are attached before the start and detached in finally, even when the
                // wrapper throws. This keeps them from stacking up across runs.
                _device.IgnoreMonitorFrames = true;
                IrisbondWrapper.CalibrationCancelled += OnCalibrationCancelled;
                IrisbondWrapper.CalibrationTargetChanged += OnCalibrationTargetChanged;
                IrisbondWrapper.CalibrationResultPointsReceived += OnCalibrationResultPointsReceived;

                //Initialize the calibration user interface.
                //An application can optionally enable step-by-step operation of the calibration driver.
                IrisbondWrapper.SetStepByStepCalibration(!_autoAcceptTargets);
                IrisbondWrapper.ShowCalibrationGUI(settings.CalibrationDisplay == EyeGazeCalibrationDisplay.Custom); // We only show the user interface in the custom mode. Manufacturer default causes some window positioning issues.
                // Adds a 0.2 s margin to the transition time. With Normal speed and a UI time t,
                // the wrapper gets 1.2 + t seconds.
                IrisbondWrapper.SetCalibrationParameters(transitionTime + 0.2, fixationTime);

                // Execute the calibration
                if (_improvement)
                {
                    // An improvement run takes precedence over the pattern. A one-point pattern
                    // uses rectification instead of a point-count calibration.
                    IrisbondWrapper.StartImproveCalibration();
                }
                else if (_pointCount == 1)
                {
                    IrisbondWrapper.StartCalibrationRectification();
                }
                else
                {
                    IrisbondWrapper.StartCalibration(_pointCount);
                }

                // The timeout value is 1, 2 or 3, chosen by pattern. The cancel, Escape and Alt+F4
                // statuses map to Cancelled, and any other unfinished status maps to Failed.
                var status = IrisbondWrapper.WaitForCalibrationToEnd(GetCalibrationTimeout(settings.CalibrationPattern));
                result = status switch
                {
                    IrisbondAPI.CALIBRATION_STATUS.CALIBRATION_FINISHED => CalibrationResult.Success,
                    IrisbondAPI.CALIBRATION_STATUS.CALIBRATION_CANCELLED or IrisbondAPI.CALIBRATION_STATUS.CALIBRATION_ENDED_ESCAPE or IrisbondAPI.CALIBRATION_STATUS.CALIBRATION_ENDED_ALT_F4 => CalibrationResult.Cancelled,
                    _ => CalibrationResult.Failed,
                };
            }
            catch (Exception e)
            {
                // Exceptions are logged and reported as Failed rather than propagated out of the
                // camera thread.
                result = CalibrationResult.Failed;
                Logger.Instance.Error(e.ToString());
            }
            finally
            {
                _device.IgnoreMonitorFrames = false;
                IrisbondWrapper.CalibrationCancelled -= OnCalibrationCancelled;
                IrisbondWrapper.CalibrationTargetChanged -= OnCalibrationTargetChanged;
                IrisbondWrapper.CalibrationResultPointsReceived -= OnCalibrationResultPointsReceived;
            }
            return result;
        }

        private void OnCalibrationCancelled()
        {
            // Only logs the cancellation; the status from WaitForCalibrationToEnd decides the
            // result.
            Logger.Instance.Info("Irisbond calibration cancelled");
        }

        private void OnCalibrationTargetChanged(double pointX, double pointY, int screenWidth, int screenHeight, [MarshalAs(UnmanagedType.U1)] bool fixated)
        {
            // Rescales wrapper coordinates to the primary monitor. For example, x = 960 on a
            // 1920-wide screen with a 2560-wide monitor gives 1280.
            var bounds = ServiceContainer.GlobalInstance.GetService<IEyeGazeDeviceFactory>().PrimaryMonitorBounds;

            var x = (pointX / screenWidth) * bounds.Width;
            var y = (pointY / screenHeight) * bounds.Height;

            var position = new Point(x, y);
            // Only a new position advances the target index and raises TargetChanged. The fixation
            // state is raised on every callback.
            if (position != _currentPosition)
            {
                _currentPoint++;
                _currentPosition = position;
                FireTargetChanged(new TargetChangedEventArgs(_currentPoint, _currentPosition));
            }
            FireTargetStateChanged(new TargetStateChangedEventArgs(fixated, false));
        }

        private void OnCalibrationResultPointsReceived(int nPoints, IntPtr xCoords, IntPtr yCoords, IntPtr leftErrorsPx, IntPtr rightErrorsPx, IntPtr combinedErrorsPx, IntPtr leftErrorsNorm, IntPtr rightErrorsNorm, IntPtr combinedErrorsNorm)
        {
            // Zero points leaves the previous Results untouched.
            if (nPoints == 0)
            {
                return;
            }

            var monitor= _device.PrimaryMonitorBounds;
            // Monitor diagonal in pixels; for a 1920x1080 monitor it is about 2203.
            double diag = Math.Sqrt((monitor.Width * monitor.Width) + (monitor.Height * monitor.Height));

            var xCoordinates = MarshalDoubleArray(xCoords, nPoints);
            var yCoordinates = MarshalDoubleArray(yCoords, nPoints);
            var errors = MarshalDoubleArray(combinedErrorsPx, nPoints);

            // Errors become fractions of the diagonal. For example, 22 px on a 1920x1080 monitor
            // gives about 0.01.
            var errorScaled = errors.Select(e => e / diag).ToArray();
            // Coordinates are multiplied by the monitor size as fractions of it. Every stored
            // point has CanImprove set to false.
            _device.Results = [.. Enumerable.Range(0, nPoints).Select(i => new CalibrationPointResult(new Point(xCoordinates[i] * monitor.Width, yCoordinates[i] * monitor.Height), errorScaled[i], true)
            {
                CanImprove = false,
            })];
        }

        protected override void CancelCalibrationInternal()
        {
            // Asks the wrapper to cancel the calibration that DoCalibration is waiting on.
            IrisbondWrapper.CancelCalibration();
        }

        public IEnumerable<CalibrationPointResult> GetCalibrationPointResults()
        {
            return _device.Results;
        }

        public IEnumerable<CalibrationPointResult> GetPointsToImprove()
        {
            // Filters the last stored results to those whose IsBad is set.
            return _device.Results.Where(p => p.IsBad);
        }

        public override TimeSpan GetTargetTransitionTime(EyeGazeCalibrationSpeed speedSetting)
        {
            // Normal and any unlisted speed give 1 s. The value is also added into the wrapper
            // transition time in DoCalibration.
            return speedSetting switch
            {
                EyeGazeCalibrationSpeed.VerySlow => TimeSpan.FromSeconds(1.5),
                EyeGazeCalibrationSpeed.Slow => TimeSpan.FromSeconds(1.25),
                EyeGazeCalibrationSpeed.Fast => TimeSpan.FromSeconds(0.75),
                EyeGazeCalibrationSpeed.VeryFast => TimeSpan.FromSeconds(0.5),
                _ => TimeSpan.FromSeconds(1),
            };
        }

        private static double GetFixationTime(EyeGazeCalibrationSpeed speedSetting)
        {
            // Same steps as the transition time, but returned as plain seconds.
            return speedSetting switch
            {
                EyeGazeCalibrationSpeed.VerySlow => 1.5,
                EyeGazeCalibrationSpeed.Slow => 1.25,
                EyeGazeCalibrationSpeed.Fast => 0.75,
                EyeGazeCalibrationSpeed.VeryFast => 0.5,
                _ => 1.0,
            };
        }

        private static int GetCalibrationPattern(EyeGazeCalibrationPattern calibrationPattern)
        {
            // Target count per pattern. Unknown patterns fall back to nine targets.
            return calibrationPattern switch
            {
                EyeGazeCalibrationPattern.OnePointCenter => 1,
                EyeGazeCalibrationPattern.TwoPoint => 2,
                EyeGazeCalibrationPattern.ThreePoint => 3,
                EyeGazeCalibrationPattern.FivePoint => 5,
                EyeGazeCalibrationPattern.NinePoint => 9,
                EyeGazeCalibrationPattern.SixteenPoint => 16,
                _ => 9,
            };
        }

        private static int GetCalibrationTimeout(EyeGazeCalibrationPattern calibrationPattern)
        {
            // Larger patterns get a larger wait value: nine points gives 2, sixteen gives 3, and
            // all others give 1.
            switch (calibrationPattern)
            {
                case EyeGazeCalibrationPattern.NinePoint:
                    return 2;
                case EyeGazeCalibrationPattern.SixteenPoint:
                    return 3;
                default:
                    return 1;
            }
        }

        // Convert PtrToStucture to double array for Irisbond calibration data.
        private static double[] MarshalDoubleArray(IntPtr ptr, int size)
        {
            // Copies size doubles from unmanaged memory, so ptr must point to at least that many
            // values.
            double[] result = new double[size];

            Marshal.Copy(ptr, result, 0, size);

            return result;
        }
    }
}
