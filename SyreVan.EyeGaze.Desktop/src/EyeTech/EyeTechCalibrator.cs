/*
 * Runs eye-tracker calibration through EyeTechWrapper calls, either as a standard multi-target
 * calibration scored by the wrapper or as a one- or two-point custom calibration built from raw
 * gaze frames. ClientControlledCalibrationTaskInternal picks the path, shows each target by firing
 * target events, waits on animation or key presses, and stores per-point results on the device.
 * FinishCalibration must follow a run: it commits whatever that run left in _calibrationId and
 * _customCalibration. CancelCalibrationInternal sets _canceled, which turns the next
 * FinishCalibration into a no-op until another run clears it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;

namespace SyreVan.EyeGaze.Desktop.EyeTech
{
    /// <summary>
    /// Standard runs score targets through the wrapper's calibration, while custom runs gather gaze
    /// samples and hand them to EyeTechCustomCalibration.Create.
    /// </summary>
    public class EyeTechCalibrator : ClientControlledCalibratorBase, IHasDetailedCalibrationResults, ICanImproveCurrentCalibration
    {
        public const string LastCalibrationFileName = "EyeTech Calibration.cal";
        public const string CustomCalibrationFileName = "EyeTech Custom Calibration.xml";

        private readonly EyeTechDevice _device;

        /// <summary>
        /// Set by CancelCalibrationInternal and cleared at the start of each run, so a cancel only
        /// blocks the FinishCalibration that follows it.
        /// </summary>
        private bool _canceled;
        /// <summary>
        /// Filled by reference from CreateCalibration or LoadSinglePointCalibrationTemplate; a run
        /// that reuses earlier results keeps the id from the run before it.
        /// </summary>
        private int _calibrationId;
        /// <summary>
        /// Chosen per run; it decides which branch FinishCalibration and CancelCalibrationInternal
        /// take.
        /// </summary>
        private bool _customCalibration;

        public bool DetailedCalibrationResultsSupported
        {
            get { return true; }
        }
        
        internal EyeTechCalibrator(EyeTechDevice device, IEyeGazeSettings settings)
        {
            this._device = device;
        }

        protected override CalibrationResult ClientControlledCalibrationTaskInternal(IEyeGazeSettings settings, Func<bool> isAnimating, IEnumerable<CalibrationPointResult> points)
        {
            // Target positions are scaled by the monitor bounds, so the run waits (bounded by
            // 10000) until the bounds are known.
            WaitWhile(() => _device.PrimaryMonitorBounds == Int32Rect.Empty, 10000);
            _canceled = false;
            // Reset in the finally block, so every exit, including early returns and exceptions,
            // restores it.
            _device.IgnoreMonitorFrames = true;
            try
            {
                // Exactly one SinglePointRecalibrationResult (the item GetPointsToImprove yields)
                // forces single-point accuracy improvement, whatever pattern the settings name.
                EyeGazeCalibrationPattern calPattern = (points != null && points.OfType<SinglePointRecalibrationResult>().Count() == 1) ? EyeGazeCalibrationPattern.SinglePointImproveAccuracy : settings.CalibrationPattern;
                _customCalibration = (calPattern == EyeGazeCalibrationPattern.SinglePointImproveAccuracy || calPattern == EyeGazeCalibrationPattern.TwoPointImprovePrecision);
                
                if (_customCalibration)
                {
                    // Only earlier EyeTechCalibrationPointResult items pass through; the
                    // placeholder from GetPointsToImprove is filtered out, leaving an empty
                    // sequence.
                    return DoCustomCalibration(calPattern, isAnimating, settings.AutoAcceptTargets, points != null ? points.OfType<EyeTechCalibrationPointResult>() : null);
                }

                // Overwritten by the out parameter of ConvertCalibrationPattern.
                int targets = 5;
                SetCalibrationMargins(calPattern);
                QLCalibrationType quaCalPattern = ConvertCalibrationPattern(calPattern, out targets);
                // Partial earlier results mean recalibrating only those targets on the existing
                // calibration: with Quick9 and 2 points passed this is true; with 9 points passed
                // it is false and a fresh calibration is created and started.
                bool usePrevResults = points != null && points.Any() && points.Count() != targets;

                if (!usePrevResults && !EyeTechWrapper.CreateCalibration(ref _calibrationId))
                {
                    return CalibrationResult.ExceptionOccurred;
                }

                if (!usePrevResults && !EyeTechWrapper.StartCalibration(_device.Id, _calibrationId, quaCalPattern))
                {
                    return CalibrationResult.ExceptionOccurred;
                }

                var calibrationTargets = EyeTechWrapper.GetCalibrationTargets(_calibrationId, targets).ToList();
                // Reused targets come from the CalibrationTarget stored on each earlier point, so
                // their ids refer to the calibration in _calibrationId.
                var targetsToCalibrate = usePrevResults ? points.OfType<EyeTechCalibrationPointResult>().Select(p => p.CalibrationTarget).ToList() : calibrationTargets;

                foreach (var target in targetsToCalibrate)
                {
                    // CalibrateTarget returns false only once the status has left Active; the
                    // index is the target's position reported in the TargetChanged event.
                    if (!CalibrateTarget(target, targetsToCalibrate.IndexOf(target), isAnimating, settings))
                        break;

                    if (Status != CalibrationStatus.Active)
                        break;
                }

                if (Status == CalibrationStatus.Canceled)
                    return CalibrationResult.Canceled;

                // Every calibrated target is re-queried; any that is not OK, for example after the
                // loop stopped on a non-canceled status, cancels the wrapper calibration.
                var status = targetsToCalibrate.Select(t => EyeTechWrapper.GetCalibrationStatus(_calibrationId, t.targetId)).ToList();

                if (status.Where(value => value != QLCalibrationStatus.QL_CALIBRATION_STATUS_OK).Count() > 0)
                {
                    EyeTechWrapper.CancelCalibration(_calibrationId);
                    return CalibrationResult.ExceptionOccurred;
                }

                var results = new List<EyeTechCalibrationPointResult>();

                // Results cover every target of the pattern, not just the recalibrated ones, so
                // the stored list always holds the full set.
                foreach (var target in EyeTechWrapper.GetCalibrationTargets(_calibrationId, targets))
                {
                    // Target coordinates are percentages of the monitor: x = 50 on a 1920-wide
                    // monitor gives 960.
                    var calPoint = new Point(target.x * _device.PrimaryMonitorBounds.Width * 0.01, target.y * _device.PrimaryMonitorBounds.Height * 0.01);

                    var leftScore = EyeTechWrapper.GetCalibrationScore(_calibrationId, target.targetId, QLEyeType.QL_EYE_TYPE_LEFT);
                    var rightScore = EyeTechWrapper.GetCalibrationScore(_calibrationId, target.targetId, QLEyeType.QL_EYE_TYPE_RIGHT);
                    // A missing score counts as 1.0; with both eyes, scores 12 and 20 give quality
                    // (0.12 + 0.20) / 2 = 0.16.
                    double left = leftScore.HasValue ? leftScore.Value.score * 0.01 : 1.0;
                    double right = rightScore.HasValue ? rightScore.Value.score * 0.01 : 1.0;

                    IEnumerable<double> values;
                    switch (_device.Settings.EyesToUse)
                    {
                        case QLDeviceEyesToUse.QL_DEVICE_EYES_TO_USE_LEFT:
                            values = new[] { left };
                            break;
                        case QLDeviceEyesToUse.QL_DEVICE_EYES_TO_USE_RIGHT:
                            values = new[] { right };
                            break;
                        default: // QL_DEVICE_EYES_TO_USE_BOTH
                            values = new[] { left, right };
                            break;
                    }
                    
                    var quality = values.Sum() / values.Count();

                    results.Add(new EyeTechCalibrationPointResult(calPoint, quality, target, true, true));
                }

                // Read back by GetCalibrationPointResults and compared against target counts in
                // DoCustomCalibration.
                _device.CalibrationResults = results;

                // Gets all the left and right scores for each target
                IEnumerable<QLCalibrationScore> leftEyes = targetsToCalibrate.Select(t => EyeTechWrapper.GetCalibrationScore(_calibrationId, t.targetId, QLEyeType.QL_EYE_TYPE_LEFT)).Where(s => s.HasValue).Cast<QLCalibrationScore>();
                IEnumerable<QLCalibrationScore> rightEyes = targetsToCalibrate.Select(t => EyeTechWrapper.GetCalibrationScore(_calibrationId, t.targetId, QLEyeType.QL_EYE_TYPE_RIGHT)).Where(s => s.HasValue).Cast<QLCalibrationScore>();
                // Both eyes are averaged here regardless of EyesToUse: scores 10 and 18 average
                // 14, giving Good; 20 and 40 average 30, which is not below 30 and so gives Poor.
                double totalScore = leftEyes.Concat(rightEyes).Average(s => s.score);

                // Ranges are exclusive for good and poor.  Poor calibrations are those with the greatest error.
                // The values chosen are intended to set a baseline for the calibration goal at 15% error, or 85% accuracy on both eyes.
                return totalScore < 15 ? CalibrationResult.Good : (totalScore < 30 ? CalibrationResult.Fair : CalibrationResult.Poor);
            }
            finally
            {
                _device.IgnoreMonitorFrames = false;
            }
        }

        private void SetCalibrationMargins(EyeGazeCalibrationPattern pattern)
        {
            // Quick16 uses a margin of 1, every other pattern 2.5; the settings are imported into
            // the device before targets are fetched.
            float margin = pattern == EyeGazeCalibrationPattern.Quick16 ? 1 : 2.5f;

            _device.Settings.SetCalibrationMargins(margin);
            EyeTechWrapper.ImportSettings(_device.Id, _device.Settings.Id);
        }

        public IEnumerable<CalibrationPointResult> GetCalibrationPointResults()
        {
            // With no stored results the single placeholder point is returned, which a following
            // run treats as a single-point improvement.
            return (_device.CalibrationResults?.ToList()) ?? GetPointsToImprove();
        }

        public override void FinishCalibration()
        {
            if (_canceled)
                return;

            if (!this._customCalibration)
            {
                // The standard path finishes, saves, and applies the calibration; a failed save is
                // only logged and the calibration is still applied.
                EyeTechWrapper.FinshCalibration(_calibrationId);

                try
                {
                    EyeTechWrapper.SaveCalibration(_device.LastCalibrationDataPath, _calibrationId);
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error($"Failed to save eye tech calibration - {ex}");
                }

                EyeTechWrapper.ApplyCalibration(_device.Id, _calibrationId);
                // Any custom calibration is dropped both in memory and on disk once the standard
                // calibration is applied.
                DisposeOfCurrentCustomCalibration();
                EyeTechCustomCalibration.DeleteCustomCalibration(_device.CustomCalibrationPath);
            }
            else if (_device.CustomCalibration != null)
            {
                // Re-enables the calibration that DoCustomCalibration disabled while collecting,
                // then persists it.
                _device.CustomCalibration.Enabled = true;
                EyeTechCustomCalibration.SaveCustomCalibrationData(_device.CustomCalibrationPath, _device.CustomCalibration);
            }
        }

        private bool CalibrateTarget(QLCalibrationTarget target, int index, Func<bool> isAnimating, IEyeGazeSettings settings)
        {
            // Starting at NO_DATA makes the loop run at least once while the status is Active.
            QLCalibrationStatus status = QLCalibrationStatus.QL_CALIBRATION_STATUS_NO_DATA;
            var calPoint = new Point(target.x * _device.PrimaryMonitorBounds.Width * 0.01, target.y * _device.PrimaryMonitorBounds.Height * 0.01);

            FireTargetChanged(new TargetChangedEventArgs(index, calPoint));

            WaitWhile(() => isAnimating.Invoke(), 10000);
            
            // Each attempt optionally waits for a key, shows the target active, calibrates for
            // FixationTime, and on failure shows the error state and pauses FixationTime before
            // retrying.
            while (status != QLCalibrationStatus.QL_CALIBRATION_STATUS_OK && Status == CalibrationStatus.Active)
            {
                if (!settings.AutoAcceptTargets)
                {
                    FireTargetStateChanged(new TargetStateChangedEventArgs(false, false));

                    WaitForKeyPress();
                    if (Status != CalibrationStatus.Active)
                        break;
                }

                FireTargetStateChanged(new TargetStateChangedEventArgs(true, false));

                EyeTechWrapper.CalibrateTarget(_calibrationId, target.targetId, FixationTime);

                status = EyeTechWrapper.GetCalibrationStatus(_calibrationId, target.targetId);

                if (status != QLCalibrationStatus.QL_CALIBRATION_STATUS_OK)
                {
                    FireTargetStateChanged(new TargetStateChangedEventArgs(false, true));
                    Task.Delay(FixationTime).Wait();
                }
            }

            return status == QLCalibrationStatus.QL_CALIBRATION_STATUS_OK; 
        }

        protected override void CancelCalibrationInternal()
        {
            if (!this._customCalibration)
            {
                // A custom run leaves no wrapper calibration in progress, so only the standard
                // path cancels one.
                EyeTechWrapper.CancelCalibration(_calibrationId);
            }

            _canceled = true;
        }

        private CalibrationResult DoCustomCalibration(EyeGazeCalibrationPattern pattern, Func<bool> isAnimating, bool autoAcceptTargets, IEnumerable<EyeTechCalibrationPointResult> points)
        {
            if (_device.CustomCalibration != null)
            {
                // Stays disabled during collection; FinishCalibration re-enables it, or it is
                // disposed when a new one replaces it.
                _device.CustomCalibration.Enabled = false;
            }

            // Loads the template into _calibrationId and applies it to the device, so the frames
            // gathered below are produced under that calibration.
            if (!DefaultCalibrationResource.LoadSinglePointCalibrationTemplate(_device.LastCalibrationDataPath, ref _calibrationId))
            {
                return CalibrationResult.ExceptionOccurred;
            }

            EyeTechWrapper.ApplyCalibration(_device.Id, _calibrationId);

            Point[] targets = null;

            switch (pattern)
            {
                case EyeGazeCalibrationPattern.SinglePointImproveAccuracy:
                    // Targets are fractions of the screen: the centre, or two points near opposite
                    // corners (0.02 of 1920 is 38.4).
                    targets = new Point[] { new Point(0.5, 0.5) };
                    break;
                case EyeGazeCalibrationPattern.TwoPointImprovePrecision:
                    targets = new Point[] { new Point(0.02, 0.02), new Point(0.98, 0.98) };
                    break;
                default:
                    return CalibrationResult.InvalidCalibrationPattern;
            }

            // Old results are kept only when the stored result count equals this pattern's target
            // count and points were passed; otherwise stored results are cleared and every target
            // is collected.
            bool preserveOldResults = ((_device.CalibrationResults?.Count()) == targets.Length) && (points != null && points.Any()) ;
            var results = (preserveOldResults ? _device.CustomCalibration?.DetailedResults?.ToList() : null) ?? new List<EyeTechCalibrationPointResult>();

            if (preserveOldResults)
            {
                // Only targets whose position matches a passed point's CustomPoint are collected
                // again.
                targets = targets.Where(t => points.Any(p => p.CustomPoint.X == t.X && p.CustomPoint.Y == t.Y)).ToArray();
            }
            else
            {
                _device.CalibrationResults = null;
            }

            // ToList forces the targets to be shown and collected one after another right here,
            // before the status check.
            var data = targets.Select(t => CustomCalibrateTarget(t, _device.PrimaryMonitorBounds, isAnimating, autoAcceptTargets)).ToList();

            if (Status == CalibrationStatus.Canceled)
                return CalibrationResult.Canceled;

            // A null from Create is reported as an exception result.
            var customCalibration = EyeTechCustomCalibration.Create(_calibrationId, data, _device);

            if (customCalibration != null)
            {
                DisposeOfCurrentCustomCalibration();
                foreach (var result in results)
                {
                    // Freshly collected points win; an old result is merged in only when no new
                    // result shares its CustomPoint.
                    if (!customCalibration.DetailedResults.Any(r => r.CustomPoint == result.CustomPoint))
                    {
                        customCalibration.DetailedResults.Add(result);
                    }
                }
                _device.CalibrationResults = customCalibration.DetailedResults.ToList();
                _device.CustomCalibration = customCalibration;
                return CalibrationResult.CustomCalibrationSaved;
            }

            return CalibrationResult.ExceptionOccurred;
        }

        private void DisposeOfCurrentCustomCalibration()
        {
            if(_device.CustomCalibration != null)
            {
                _device.CustomCalibration.Dispose();
                _device.CustomCalibration = null;
            }
        }

        private CustomCalibrationData CustomCalibrateTarget(Point normalizedTarget, Int32Rect bounds, Func<bool> isAnimating, bool autoAcceptTargets)
        {
            var data = new CustomCalibrationData(normalizedTarget);
            // Scales the fraction by the device's monitor size: 0.5 on 1920 gives 960.
            Point target = new Point(_device.PrimaryMonitorBounds.Width * normalizedTarget.X, _device.PrimaryMonitorBounds.Height * normalizedTarget.Y);
            if (Status != CalibrationStatus.Active)
                return data;
            // Only frames with the eye found and both gaze coordinates nonzero are kept, per eye.
            EventHandler<FrameEventArgs> frameReceivedHandler = (s, e) =>
            {
                var frame = e as EyeTechFrameEventArgs;
                if (frame != null)
                {
                    if (frame.LeftEyeFound && frame.LeftEyeGazePoint.X != 0 && frame.LeftEyeGazePoint.Y != 0)
                        data.LeftPoints.Add(frame.LeftEyeGazePoint);
                    if (frame.RightEyeFound && frame.RightEyeGazePoint.X != 0 && frame.RightEyeGazePoint.Y != 0)
                        data.RightPoints.Add(frame.RightEyeGazePoint);
                }
            };

            try { 
                FireTargetChanged(new TargetChangedEventArgs(0,target));
                WaitWhile(() => isAnimating.Invoke(), 10000);
                if (!autoAcceptTargets)
                {
                    FireTargetStateChanged(new TargetStateChangedEventArgs(false, false));
                    WaitForKeyPress();
                }

                // Subscribed only after animation and any key press, so gaze is recorded once the
                // user accepts the target.
                _device.FrameReceived += frameReceivedHandler;
                // Up to three cycles of active for FixationTime, then inactive for FixationTime,
                // stopping early on sufficient data or a status change.
                for (int i = 0; i < 3; i++)
                {
                    FireTargetStateChanged(new TargetStateChangedEventArgs(true, false));
                    Task.Delay(FixationTime).Wait();
                    if (data.IsSufficientData)
                        break;
                    if (Status != CalibrationStatus.Active)
                        break;
                    FireTargetStateChanged(new TargetStateChangedEventArgs(false, false));
                    Task.Delay(FixationTime).Wait();
                    if(Status != CalibrationStatus.Active)
                        break;
                }
            }
            finally
            {
                // Unsubscribes on every exit, then pauses 50 before the next target.
                _device.FrameReceived -= frameReceivedHandler;
                Task.Delay(50).Wait();
            }

            return data;
        }

        /// <summary>
        /// Unknown patterns fall back to the 5-target type.
        /// </summary>
        private static QLCalibrationType ConvertCalibrationPattern(EyeGazeCalibrationPattern pattern, out int targets)
        {
            switch (pattern)
            {
                case EyeGazeCalibrationPattern.Quick5:
                    targets = 5;
                    return QLCalibrationType.QL_CALIBRATION_TYPE_5;
                case EyeGazeCalibrationPattern.Quick9:
                    targets = 9;
                    return QLCalibrationType.QL_CALIBRATION_TYPE_9;
                case EyeGazeCalibrationPattern.Quick16:
                    targets = 16;
                    return QLCalibrationType.QL_CALIBRATION_TYPE_16;

                default:
                    targets = 5;
                    return QLCalibrationType.QL_CALIBRATION_TYPE_5;
            }
        }

        public override void CalibrateInternal(IEyeGazeSettings settings, IEnumerable<CalibrationPointResult> recalibrationPoints)
        {
            // Always throws; calibration goes through the client-controlled task.
            throw new NotImplementedException("EyeTech does not support a manufacturer calibration");
        }

        public IEnumerable<CalibrationPointResult> GetPointsToImprove()
        {
            // A single placeholder, matched by type and count when the next run picks its pattern.
            yield return new SinglePointRecalibrationResult();
        }

        private class SinglePointRecalibrationResult : CalibrationPointResult
        {
            /// <summary>
            /// Centre point with quality 0.0.
            /// </summary>
            public SinglePointRecalibrationResult() : base(new Point(0.5, 0.5), 0.0, true) { }
        }
    }
}
