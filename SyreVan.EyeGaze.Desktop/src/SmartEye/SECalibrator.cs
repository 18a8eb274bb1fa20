/*
 * Runs a client-driven SmartEye calibration. Each target is shown, the code waits for animation
 * and optionally a key press, then the device collects samples for a fixed fixation time.
 * CalculateCalibration must follow a completed run to compute, apply and save the profile.
 * GetCalibrationPointResults then scores each target from device statistics. The point list, the
 * cancellation source and the calculated flag are shared across these calls. Camera image requests
 * stay blocked from the start of a run until results are read or FinishCalibration runs.
 */
using SyreVan.Common;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.EyeGaze.Desktop.SmartEye
{
    public class SECalibrator : ClientControlledCalibratorBase, IHasDetailedCalibrationResults, ICanImproveCurrentCalibration, IRequiresCalibrationCalculation
    {
        readonly SEDevice _device;
        /// <summary>
        /// Recreated at the start of each run and disposed by FinishCalibration.
        /// CalculateCalibration and GetCalibrationPointResults read it to skip work after a
        /// cancelled run.
        /// </summary>
        CancellationTokenSource _cancellation;
        /// <summary>
        /// Reset on each run and set by CalculateCalibration, so the calculation happens at most
        /// once per successful run.
        /// </summary>
        bool _calibrationCalculated;
        bool _singleEye;
        /// <summary>
        /// Points of the latest full calibration. A recalibration leaves this list in place, and a
        /// failed calculation sets it to null.
        /// </summary>
        List<SECalibrationPointResult> _currentCalibrationPoints;

        #region IDetailedCalibrator
        public bool DetailedCalibrationResultsSupported => true;

        /// <summary>
        /// The list is built eagerly, but it holds the same point objects, so later score changes
        /// still show through them.
        /// </summary>
        public IEnumerable<CalibrationPointResult> GetPointsToImprove() => _currentCalibrationPoints.Where(p => p.IsBad).ToList();
        #endregion

        public SECalibrator(SEDevice device) => _device = device;

        protected override CalibrationResult ClientControlledCalibrationTaskInternal(IEyeGazeSettings settings, Func<bool> isAnimating,
            IEnumerable<CalibrationPointResult> points)
        {
            _calibrationCalculated = false;
            // Any choice other than Both lets CalculateCalibration apply even when the device
            // calculation fails.
            _singleEye = settings.SelectedEyeType != EyeGazeEyeType.Both;

            // if recalibrating extract the points from the CalibrationPointResult
            var isRecalibration = points?.Any() ?? false;

            var cancellation = CreateCancellationSource(); // Needs to be created before we calculate fixation time 
            var fixationTime = GetFixationTime(settings.CalibrationSpeed);
            // Recalibration keeps only SmartEye point results and drops any other type. A full
            // calibration builds a new list and stores it for later scoring.
            var calibrationPoints = isRecalibration ? points.OfType<SECalibrationPointResult>().ToList()
                : _currentCalibrationPoints = GetCalibrationPoints(settings.CalibrationPattern, _device.WorldModel);

            // Empty when the pattern yields no points, or when a recalibration was given no
            // SmartEye points.
            if (!calibrationPoints.Any())
            {
                Logger.Instance.Error($"Requested invalid calibration pattern - {settings.CalibrationPattern}");
                return CalibrationResult.Error;
            }

            try
            {
                Logger.Instance.Info($"SECalibrator starting {settings.CalibrationPattern} {(isRecalibration ? "recalibration" : "calibration")} with points:[{string.Join(", ", calibrationPoints.Select(c => c.NormalizedPosition))}]");

                // Reset by GetCalibrationPointResults or FinishCalibration. The early error
                // returns below leave it set until one of those runs.
                SEWrapper.PreventCameraImageRequests = true;

                if (!_device.ApplyPendingSettingsChanges(false))
                    return CalibrationResult.Error;

                if (!isRecalibration)
                {
                    // A full calibration starts from an empty profile with no stored samples. A
                    // recalibration instead clears only the samples of each target being redone.
                    if (!SEWrapper.ClearProfile() || !SEWrapper.ClearAllCalibrationTargetSamples())
                        return CalibrationResult.Error;
                }

                foreach (var calibrationPoint in calibrationPoints)
                {
                    if (isRecalibration && !SEWrapper.ClearCalibrationTargetSample(calibrationPoint.Id))
                        Logger.Instance.Warn($"Failed to clear calibration target sample data for {calibrationPoint.NormalizedPosition}");

                    FireTargetChanged(new TargetChangedEventArgs(calibrationPoint.Id, calibrationPoint.Position));

                    // Polls every 100 ms. Wait throws OperationCanceledException once the token is
                    // cancelled, which ends the run as Cancelled.
                    while (isAnimating())
                        Task.Delay(100).Wait(cancellation);

                    if (!settings.AutoAcceptTargets)
                        WaitForKeyPress();
                    // Target Ids are the indices assigned in GetCalibrationPoints, and the device
                    // receives the world position rather than the screen position.
                    if (!SEWrapper.StartCollectingCalibrationData(calibrationPoint.Id, calibrationPoint.WorldPosition, fixationTime))
                    {
                        Logger.Instance.Error($"Failed to calibrate target {calibrationPoint.Id} at {calibrationPoint.NormalizedPosition}");
                        return CalibrationResult.Error;
                    }

                    FireTargetStateChanged(new TargetStateChangedEventArgs(true, false));
                    // Blocks for the fixation time while samples are collected. A cancel throws
                    // here and leads to the Cancelled branch.
                    Task.Delay(fixationTime, cancellation).GetAwaiter().GetResult();
                    FireTargetStateChanged(new TargetStateChangedEventArgs(false, false));
                    SEWrapper.StopCollectingCalibrationData();
                }
            }
            catch (OperationCanceledException)
            {
                return CalibrationResult.Cancelled;
            }
            catch (Exception ex)
            {
                // unwrap any AggregateExceptions
                while (ex is AggregateException a)
                    ex = a.InnerException;

                Logger.Instance.Error($"{nameof(ClientControlledCalibrationTaskInternal)} - {ex}");
                return CalibrationResult.Error;
            }

            // A cancel that arrives after the last target's delay is still reported as Cancelled.
            return cancellation.IsCancellationRequested ? CalibrationResult.Cancelled : CalibrationResult.Completed;
        }

        protected override void CancelCalibrationInternal()
        {
            SyreVan.Logger.Instance.Trace("SECalibrator.CancelCalibrationInternal()");

            // Only signals the token. The running loop reacts at its next wait.
            _cancellation?.Cancel();
        }

        #region IRequiresCalibrationCalculation
        public async Task<bool> CalculateCalibration()
        {
            SyreVan.Logger.Instance.Trace($"Starting SECalibrator.CalculateCalibration, hasCalibrationPoints={_currentCalibrationPoints is not null}, CancellationRequested={_cancellation?.IsCancellationRequested}, _calibrationCalculated={_calibrationCalculated}");

            // only try to calculate the calibration if we have valid calibration points and a subsequent calibration has not been cancelled
            if (_currentCalibrationPoints is null || (_cancellation?.IsCancellationRequested ?? false) || _calibrationCalculated)
                return true;

            // The device calls run on a thread-pool thread.
            return await Task.Run(() =>
            {
                // CalculateCalibration is always invoked first. In single-eye mode its result is
                // ignored and ApplyCalibration still runs. The flag ends up true only when apply
                // succeeds. Example: a two-eye calculation fails, so apply is skipped and the flag
                // is false.
                if (_calibrationCalculated = (SEWrapper.CalculateCalibration() || _singleEye) && SEWrapper.ApplyCalibration())
                {
                    // A save failure still returns true, because the calibration is already
                    // applied on the device.
                    if (!SEWrapper.SaveProfile(_device.GetCalibrationStorageFolder()))
                        Logger.Instance.Error("Failed to save a SE calibration that was successfully calculated and applied, continuing to use unsaved calibration");
                    return true;
                }

                Logger.Instance.Error($"Failed to {(_calibrationCalculated ? "apply" : "calculate")} SE calibration, attempting to load previous calibration");

                // invalidate current calibration state
                _currentCalibrationPoints = null;
                // Clearing the points makes later calculation and result calls return early, and
                // the stored profile replaces the failed one.
                SEWrapper.LoadProfile(_device.GetCalibrationStorageFolder());

                return false;
            });
        }
        #endregion

        #region IHasDetailedCalibrationResults
        public IEnumerable<CalibrationPointResult> GetCalibrationPointResults()
        {
            // Returns null unless the latest run has points, was not cancelled and was calculated.
            if (_currentCalibrationPoints is null || (_cancellation?.IsCancellationRequested ?? false) || !_calibrationCalculated)
            {
                // NOTE - this method is called when calibration is cancelled and this method is called
                //        prematurely in some cases, we dont want to log an error to the user in those cases
                return null;
            }

            foreach (var calibrationPoint in _currentCalibrationPoints)
            {
                // A missing statistic becomes an empty one, and a missing accuracy or deviation
                // array gives a score of 1.0.
                var stats = SEWrapper.GetCalibrationTargetStatistic(calibrationPoint.Id) ?? new CalibrationTargetStatistic();

                // Score is (mean accuracy × 0.1 × mean stdDev)^0.75, passed through Limit.
                // Example: means 2 and 5 give 1^0.75 = 1.0. Means 4 and 5 give 2^0.75 ≈ 1.68.
                double score = stats?.accuracy is null || stats?.stdDev is null ? 1.0d 
                    : Math.Pow(stats.accuracy.Average() * 0.1 * stats.stdDev.Average(), 0.75);
                calibrationPoint.SetScore(CalibrationPointResult.Limit(score));
            }

            // Reading results ends sample collection, so camera images are allowed again.
            SEWrapper.PreventCameraImageRequests = false;

            return _currentCalibrationPoints;
        }
        #endregion

        public override void FinishCalibration()
        {
            SyreVan.Logger.Instance.Trace($"SECalibrator.FinishCalibration()");

            SEWrapper.PreventCameraImageRequests = false;

            DisposeCancellationSource();
        }

        /// <summary>
        /// Disposes any previous source first, so each run gets a fresh, uncancelled token.
        /// </summary>
        CancellationToken CreateCancellationSource()
        {
            DisposeCancellationSource();

            _cancellation = new CancellationTokenSource();
            return _cancellation.Token;
        }

        void DisposeCancellationSource()
        {
            _cancellation?.Dispose();
            _cancellation = null;
        }

        static List<SECalibrationPointResult> GetCalibrationPoints(EyeGazeCalibrationPattern pattern, SEWorldModel worldModel)
        {
            // Ids are the zero-based positions in the pattern's point list, and that list's order
            // sets the order targets are shown.
            var points = DefaultCalibrationPatterns.GetPoints(pattern, 0.1).ToList();
            return Enumerable.Range(0, points.Count)
                .Select(id => new SECalibrationPointResult(id, points[id], worldModel)).ToList();
        }

        /// <summary>
        /// Times fall from 1900 ms at VerySlow to 1200 ms at VeryFast. An unlisted speed throws,
        /// which happens after the new cancellation source exists.
        /// </summary>
        static TimeSpan GetFixationTime(EyeGazeCalibrationSpeed speed)
        {
            switch (speed)
            {
                case EyeGazeCalibrationSpeed.VerySlow: return TimeSpan.FromMilliseconds(1900);
                case EyeGazeCalibrationSpeed.Slow: return TimeSpan.FromMilliseconds(1650);
                case EyeGazeCalibrationSpeed.Medium: return TimeSpan.FromMilliseconds(1500);
                case EyeGazeCalibrationSpeed.Fast: return TimeSpan.FromMilliseconds(1350);
                case EyeGazeCalibrationSpeed.VeryFast: return TimeSpan.FromMilliseconds(1200);
            }

            throw new NotImplementedException($"Unexpected calibration speed - {speed}");
        }
    }
}
