/*
 * Drives a point-by-point calibration on the shared Tobii device and produces per-point results
 * from the data the tracker stores. ClientControlledCalibrationTaskInternal starts a new session,
 * or for a recalibration discards old data for the given points, then collects each point with
 * retries. The outcome is recorded in fields shared with the results code.
 * CalculateCalibrationResults runs only after a successful pass. It computes and applies the
 * calibration once, then caches grouped results in _lastResults. FinishCalibration reuses that
 * step before saving and always stops the tracker's calibration session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using SyreVan.Common;
using Tobii.StreamEngine;

namespace SyreVan.EyeGaze.Desktop.Tobii
{
    public class TobiiCalibrator : ClientControlledCalibratorBase, IHasDetailedCalibrationResults
    {
        private const int CalibrationPointRetries = 3;
        
        private readonly TobiiDevice _device;
        private List<TobiiCalibrationPointResult> _lastResults;
        private bool _lastCalibrationSuccessful;
        private int _lastCalibrationPointCount;
        
        internal event EventHandler<ValueEventArgs<CalibrationStatus>> CalibrationStatusChanged;
        protected override void StatusChanged() => CalibrationStatusChanged?.Invoke(this,
            new ValueEventArgs<CalibrationStatus>(Status));

        public TobiiCalibrator(TobiiDevice device)
        {
            _device = device;
        }

        protected override CalibrationResult ClientControlledCalibrationTaskInternal(IEyeGazeSettings settings, Func<bool> isAnimating, IEnumerable<CalibrationPointResult> points)
        {
            _lastResults = null;
            // Null or empty points means a fresh calibration; otherwise only the previous points
            // are redone.
            var hasExistingData = points?.Any() == true;
            _lastCalibrationSuccessful = false;
            var monitorBounds = _device.PrimaryMonitorBounds;
            // Recalibration reuses the normalised positions of earlier Tobii results; any other
            // result type is dropped by OfType.
            var calibrationPoints = (hasExistingData ? points.OfType<TobiiCalibrationPointResult>().Select(p => p.NormalisedPosition) : DefaultCalibrationPatterns.GetPoints(settings.CalibrationPattern)).ToList();

            if (!hasExistingData)
            {
                // The session is started for both eyes whatever eye is selected; a failure to
                // start ends the attempt at once.
                if (!_device.Tracker.StartCalibration(tobii_enabled_eye_t.TOBII_ENABLED_EYE_BOTH))
                {
                    return CalibrationResult.Fail;
                }
            }
            else
            {
                // Old samples for these positions are cleared so the new collection replaces
                // rather than adds to them.
                _device.Tracker.DiscardPointData(calibrationPoints);
            }

            var cancel = false;
            // The loop ends early on a point that fails all retries or on any status other than
            // InProgress.
            for (var i = 0; i < calibrationPoints.Count && !cancel && Status == CalibrationStatus.InProgress; i++)
            {
                FireTargetChanged(new TargetChangedEventArgs(i, TobiiWrapper.ScaleNormalisedPoint(calibrationPoints[i], monitorBounds)));
                WaitWhile(isAnimating, 0);

                if (!settings.AutoAcceptTargets)
                {
                    WaitForKeyPress();
                }

                // A point that cannot be collected after its retries is treated like a cancel and
                // stops the loop.
                cancel = !CalibratePoint(calibrationPoints[i], isAnimating);
            }

            _lastCalibrationPointCount = calibrationPoints.Count;
            // Success needs every point collected and no cancellation.
            _lastCalibrationSuccessful = !cancel && Status != CalibrationStatus.Cancelled;

            if (!_lastCalibrationSuccessful)
            {
                // Only a failed or cancelled run stops the session here; a successful one stays
                // open so the results can be computed and saved later.
                _device.Tracker.StopCalibration();
                return Status == CalibrationStatus.Cancelled ? CalibrationResult.Cancel : CalibrationResult.Fail;
            }
            
            return CalibrationResult.Success;
        }

        private bool CalibratePoint(Point point, Func<bool> isAnimating)
        {
            var success = false;
            // Up to CalibrationPointRetries attempts are made, stopping at the first success or
            // when the status leaves InProgress.
            for (var i = CalibrationPointRetries; i > 0 && !success && Status == CalibrationStatus.InProgress; i--)
            {
                var start = DateTime.Now;
                FireTargetStateChanged(new TargetStateChangedEventArgs(true, false));

                success = _device.Tracker.CollectData(point);
                // Each attempt lasts at least FixationTime; for example, with 1000 ms and a
                // collection taking 300 ms, a further 700 ms is waited.
                var fixationTimeRemaining = FixationTime - (int)(DateTime.Now - start).TotalMilliseconds;
                if (fixationTimeRemaining > 0)
                {
                    WaitWhile(() => true, fixationTimeRemaining);
                }

                // After a failed attempt the target state changes again, and a full extra
                // FixationTime passes before the next try.
                if (!success)
                {
                    FireTargetStateChanged(new TargetStateChangedEventArgs(false, false));
                    WaitWhile(() => true, FixationTime);
                }
            }

            return success;
        }

        #region Calibration Results
        bool IHasDetailedCalibrationResults.DetailedCalibrationResultsSupported => true;

        /// <summary>
        /// Can return null when the last calibration failed, the computation failed, or the tracker
        /// returned no data.
        /// </summary>
        IEnumerable<CalibrationPointResult> IHasDetailedCalibrationResults.GetCalibrationPointResults()
        {
            CalculateCalibrationResults();
            return _lastResults;
        }

        private void CalculateCalibrationResults()
        {
            // Short-circuiting means ComputeAndApplyCalibration is called only when no results are
            // cached and the last run succeeded.
            if (_lastResults != null || !_lastCalibrationSuccessful || !_device.Tracker.ComputeAndApplyCalibration())
            {
                return;
            }

            var monitorBounds = _device.PrimaryMonitorBounds;
            var grouped = new Dictionary<Point, List<tobii_calibration_point_data_t>>();

            var calibrationData = TobiiWrapper.ParseCalibrationData(_device.Tracker.GetCalibrationData());
            // With no data _lastResults stays null, so a later call will try the computation
            // again.
            if (!calibrationData.Any())
            {
                return;
            }

            foreach (var dataPoint in calibrationData)
            {
                // Positions are rounded to one decimal so samples for one target share a key; for
                // example, 0.149 and 0.12 both become 0.1.
                var pointXY = new Point(Math.Round(dataPoint.point_xy.x, 1), Math.Round(dataPoint.point_xy.y, 1));
                if (!grouped.ContainsKey(pointXY))
                {
                    grouped.Add(pointXY, new List<tobii_calibration_point_data_t>());
                }
                grouped[pointXY].Add(dataPoint);
            }

            // Either is passed so both eyes' samples are scored, whatever eye was selected for
            // tracking.
            _lastResults = grouped.Select(dp => new TobiiCalibrationPointResult(dp.Key, dp.Value, EyeGazeEyeType.Either, monitorBounds)).ToList();
        }
        #endregion
        
        public override void FinishCalibration()
        {
            // Results are computed first so the calibration is applied before the device saves it
            // with the point count.
            if (_lastCalibrationSuccessful)
            {
                CalculateCalibrationResults();
                _device.SaveCalibrationData(_lastCalibrationPointCount);
            }

            _device.Tracker.StopCalibration();
        }
        
        private static tobii_enabled_eye_t ConvertEyeType(EyeGazeEyeType eyeType)
        {
            switch (eyeType)
            {
                case EyeGazeEyeType.Either: return tobii_enabled_eye_t.TOBII_ENABLED_EYE_BOTH;
                case EyeGazeEyeType.Left: return tobii_enabled_eye_t.TOBII_ENABLED_EYE_LEFT;
                case EyeGazeEyeType.Right: return tobii_enabled_eye_t.TOBII_ENABLED_EYE_RIGHT;
                default: throw new NotImplementedException($"Unsupported eye type {Enum.GetName(typeof(EyeGazeEyeType), eyeType)}");
            }
        }
    }
}
