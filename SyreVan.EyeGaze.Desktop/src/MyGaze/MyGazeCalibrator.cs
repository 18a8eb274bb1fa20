/*
 * Runs MyGaze calibration in two ways. CalibrateInternal hands the whole run to the vendor
 * library, which draws its own targets, and reports the result through
 * FireCalibrationResultReceived. ClientControlledCalibrationTaskInternal turns the library's
 * visualization off and steps through the points itself: it raises target events for the app to
 * draw and accepts each point when a key is pressed or auto-accept is on. Both paths build their
 * CalibrationStruct in GetCalibrationSettings and store its point count in _pointCalibrated, which
 * GetCalibrationPointResults later uses to query per-point quality. FinishCalibration saves under
 * a fixed id, and LoadCalibration reads back from that same id.
 */
namespace SyreVan.EyeGaze.Desktop.MyGaze;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Util;
using SyreVan.EyeGaze.Util;
using Common;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;

public class MyGazeCalibrator
    : ClientControlledCalibratorBase, IHasDetailedCalibrationResults
    , ICanImproveCurrentCalibration
    {
        /// <summary>
        /// Name under which FinishCalibration saves and LoadCalibration restores the calibration,
        /// so both must use this same value.
        /// </summary>
        private const string CalibrationId = "calibrationId";
        private MyGazeDevice _device;
        /// <summary>
        /// Point count (the method value) of the last calibration that was set up. It bounds the
        /// loop in GetCalibrationPointResults, and it stays 0 until a calibration is set up, so
        /// results are empty before then.
        /// </summary>
        private int _pointCalibrated;
        /// <summary>
        /// Base transition time in ms. Only the client-controlled path sets it (350 for VerySlow,
        /// 150 otherwise), so it is 0 before that path runs.
        /// </summary>
        private int _targetTransitionTime;

        internal MyGazeCalibrator(MyGazeDevice device)
        {
            _device = device;
        }

        public bool DetailedCalibrationResultsSupported => true;

        public override TimeSpan GetTargetTransitionTime(EyeGazeCalibrationSpeed speedSetting)
        {
             // The factor is 5 minus the speed's integer value, so a higher enum value gives a
             // shorter transition; with a base of 150 and a value of 2 the result is 150 × 3 = 450
             // ms, and a value of 5 or more gives a zero or negative span.
             var cSpeed = 5 - (int)speedSetting;
            return TimeSpan.FromMilliseconds(_targetTransitionTime * cSpeed);
        }

        public override void CalibrateInternal(IEyeGazeSettings settings, IEnumerable<CalibrationPointResult> recalibrationPoints)
        {
            var calibrationSettings = GetCalibrationSettings(settings, false);
            _pointCalibrated = calibrationSettings.method;

            // Calibrate runs only if setup succeeded. Either failure reports Unsuccessful and
            // returns early.
            if (MyGazeWrapper.SetupCalibration(ref calibrationSettings) != MyGazeReturnCode.RET_SUCCESS ||
                MyGazeWrapper.Calibrate() != MyGazeReturnCode.RET_SUCCESS)
            {
                FireCalibrationResultReceived(CalibrationResult.Unsuccessful);
                return;
            }

            // status starts at noCalibration, so success needs both a successful status query and
            // validCalibration.
            CalibrationStatusEnum status = CalibrationStatusEnum.noCalibration;
            var gotStatus = MyGazeWrapper.GetCalibrationStatus(ref status) == MyGazeReturnCode.RET_SUCCESS;
            var isSuccess = gotStatus && status == CalibrationStatusEnum.validCalibration;
            FireCalibrationResultReceived(isSuccess
                ? CalibrationResult.Successful
                : CalibrationResult.Unsuccessful);
        }

        /// <summary>
        /// Unlike CalibrateInternal, this returns the result instead of firing it. The per-point
        /// loop ends when the library leaves performingCalibration, when Status stops being
        /// Calibrating, or when CalibratePoint finds no new point.
        /// </summary>
        protected override CalibrationResult ClientControlledCalibrationTaskInternal(IEyeGazeSettings settings, Func<bool> isAnimating, IEnumerable<CalibrationPointResult> points)
        {
            // Fast gives 1200 ms per blink phase and every other speed 1500 ms; CalibratePoint
            // toggles the target once per FixationTime.
            FixationTime = settings.CalibrationSpeed == EyeGazeCalibrationSpeed.Fast ? 1200 : 1500;
            _targetTransitionTime = settings.CalibrationSpeed == EyeGazeCalibrationSpeed.VerySlow ? 350 : 150;

            // The lowest Score is the worst point. If points is null or empty, or if that worst
            // point is not a MyGazeCalibrationPointResult, improvePoint is null and a full
            // calibration starts.
            var improvePoint = points?
                .OrderBy(p => p.Score)
                .FirstOrDefault() as MyGazeCalibrationPointResult;

            int currentPoint;
            if (improvePoint == null)
            {
                // starting a new calibration
                var calibrationSettings = GetCalibrationSettings(settings, true);
                _pointCalibrated = calibrationSettings.method;
                if (MyGazeWrapper.SetupCalibration(ref calibrationSettings) != MyGazeReturnCode.RET_SUCCESS)
                    return CalibrationResult.Unsuccessful;

                // Point positions are reset before any are moved, so a NineWide run starts from
                // the library's own layout.
                MyGazeWrapper.ResetCalibrationPoints();
                if (settings.CalibrationPattern == EyeGazeCalibrationPattern.NineWide)
                {
                    // NineWide uses the 13-point method. Each library point is passed through
                    // SnapToOriginalRect of a ScaledRect at 0.8 of the primary monitor bounds, and
                    // the point is moved there; a failed move is only logged and the remaining
                    // points are still processed.
                    var bounds = new ScaledRect(_device.PrimaryMonitorBounds, 0.8);
                    // Point numbers are 1-based, and GetCalibrationPoint is called lazily during
                    // the foreach.
                    var calibrationPoints = Enumerable.Range(1, calibrationSettings.method).Select(x => MyGazeWrapper.GetCalibrationPoint(x));
                    foreach (var point in calibrationPoints)
                    {
                        var newLocation = bounds.SnapToOriginalRect(new Point(point.positionX, point.positionY));
                        if (MyGazeWrapper.ChangeCalibrationPoint(point.number, (int) newLocation.X, (int) newLocation.Y) !=
                            MyGazeReturnCode.RET_SUCCESS)
                        {
                            Logger.Instance.ErrorFormat("Failed to change calibration point {0} to {1}", point.number,
                                newLocation);
                        }
                    }
                }

                // Calibrate starts only after any point moves are done.
                if (MyGazeWrapper.Calibrate() != MyGazeReturnCode.RET_SUCCESS)
                    return CalibrationResult.Unsuccessful;
            }
            else
            {
                // No setup is done here; only the chosen point number is recalibrated within the
                // library's current calibration.
                if (MyGazeWrapper.RecalibrateOnePoint(improvePoint.PointNumber) != MyGazeReturnCode.RET_SUCCESS)
                {
                    return CalibrationResult.Unsuccessful;
                }
            }

            currentPoint = -1;
            Func<bool> hasKeyPress;
            // The lambda reads _keyPressed on each call, so a press recorded later still counts,
            // and AutoAcceptTargets makes every check true.
            hasKeyPress = () => settings.AutoAcceptTargets || _keyPressed;

            // Starting at performingCalibration makes the loop run at least once.
            CalibrationStatusEnum status = CalibrationStatusEnum.performingCalibration;
            CalibrationPointStruct calibrationPoint = new CalibrationPointStruct();
            if (MyGazeWrapper.GetCurrentCalibrationPoint(ref calibrationPoint) != MyGazeReturnCode.RET_SUCCESS)
                return CalibrationResult.Unsuccessful;

            // currentPoint is the number CalibratePoint compares against to see whether the
            // library has moved to another point.
            currentPoint = calibrationPoint.number;
            while (status == CalibrationStatusEnum.performingCalibration && Status == CalibrationStatus.Calibrating)
            {
                FireTargetChanged(new TargetChangedEventArgs(calibrationPoint.number, new Point(calibrationPoint.positionX, calibrationPoint.positionY)));

                // Waits while the display animates, with 10000 as the limit.
                WaitWhile(() => isAnimating(), 10000);
                var hasNewPoint = this.CalibratePoint(ref calibrationPoint, ref currentPoint, hasKeyPress);
                MyGazeWrapper.GetCalibrationStatus(ref status);
                // Cleared after each point so that one press cannot accept the next point too.
                _keyPressed = false;

                if (!hasNewPoint)
                    break;
            }

            return status == CalibrationStatusEnum.validCalibration ? CalibrationResult.Successful : CalibrationResult.Unsuccessful;
        }

        /// <summary>
        /// Blinks the current target by flipping its state every FixationTime ms and polls the
        /// library every 50 ms for a point change. A point is accepted on a key press at most once
        /// per 2000 ms. Returns false if the query fails or the point already differs on entry.
        /// Otherwise it returns true only when the library moved to a different positive point
        /// number, and it stores that number in currentPoint.
        /// </summary>
        private bool CalibratePoint(ref CalibrationPointStruct calibrationPoint, ref int currentPoint, Func<bool> hasKeyPress)
        {
            if (MyGazeWrapper.GetCurrentCalibrationPoint(ref calibrationPoint) != MyGazeReturnCode.RET_SUCCESS
                || currentPoint != calibrationPoint.number)
            {
                return false;
            }

            // Starting at true makes the first state event show the target.
            bool toggle = true;
            DateTime nextKeyAcceptTime = DateTime.Now;
            while (Status == CalibrationStatus.Calibrating)
            {
                // toggle the target after the calibration speed
                this.FireTargetStateChanged(new TargetStateChangedEventArgs(toggle, false));
                DateTime finishFixingTime = DateTime.Now.Add(TimeSpan.FromMilliseconds(FixationTime));
                while (Status == CalibrationStatus.Calibrating && DateTime.Now < finishFixingTime)
                {
                    if (HasCalibrationPointChanged(ref calibrationPoint, currentPoint))
                        break;

                    Task.Delay(50).Wait();
                }

                toggle = !toggle;

                // nextKeyAcceptTime starts at now, so the first press is accepted at once. After
                // that, a check that is still true cannot accept again within 2 seconds.
                if (DateTime.Now >= nextKeyAcceptTime && hasKeyPress())
                {
                    MyGazeWrapper.AcceptCalibrationPoint();
                    nextKeyAcceptTime = DateTime.Now.Add(TimeSpan.FromMilliseconds(2000));
                }
                
                // Checked right after a possible accept, so the loop ends as soon as the library
                // advances.
                if (HasCalibrationPointChanged(ref calibrationPoint, currentPoint))
                {
                    break;
                }
            }

            // toggle is flipped after each event, so false here means the last event showed the
            // target; it is hidden here.
            if (!toggle)
            {
                // destroy any remaining target
                FireTargetStateChanged(new TargetStateChangedEventArgs(false, false));
            }

            // A point number of 0 or less counts as no new point, which ends the caller's loop.
            var recalibrate = calibrationPoint.number > 0 && !(currentPoint == calibrationPoint.number);
            currentPoint = calibrationPoint.number;
            return recalibrate;
        }

        /// <summary>
        /// Also overwrites calibrationPoint through ref as it checks. The return code of the query
        /// is ignored.
        /// </summary>
        private bool HasCalibrationPointChanged(ref CalibrationPointStruct calibrationPoint, int currentPoint)
        {
            MyGazeWrapper.GetCurrentCalibrationPoint(ref calibrationPoint);
            return !(currentPoint == calibrationPoint.number);
        }

        protected override void CancelCalibrationInternal()
        {
            MyGazeWrapper.AbortCalibration();
        }

        /// <summary>
        /// Patterns map to point counts: Thirteen and NineWide both give 13, and any unlisted
        /// pattern keeps 5. Target sizes Small, Medium and Large give 20, 40 and 60, and any other
        /// size throws.
        /// </summary>
        private CalibrationStruct GetCalibrationSettings(IEyeGazeSettings settings, bool clientControlled)
        {
            var method = 5;
            switch (settings.CalibrationPattern)
            {
                case EyeGazeCalibrationPattern.One: method = 1; break;
                case EyeGazeCalibrationPattern.Two: method = 2; break;
                case EyeGazeCalibrationPattern.Five: method = 5; break;
                case EyeGazeCalibrationPattern.Nine:
                    method = 9; break;
                case EyeGazeCalibrationPattern.Thirteen:
                case EyeGazeCalibrationPattern.NineWide:
                        method = 13; break;
            }

             var targetSize = 40;
            switch (settings.CalibrationTargetSize)
            {
                case EyeGazeCalibrationTargetSize.Small:  targetSize = 20; break;
                case EyeGazeCalibrationTargetSize.Medium: targetSize = 40; break;
                case EyeGazeCalibrationTargetSize.Large: targetSize = 60; break;
                default: throw new ArgumentOutOfRangeException("Invalid calibration target size for my gaze");
            }
            
            // Auto-accept (2) is set only for the library-driven run, because in client mode this
            // class accepts points itself.
            var autoAccept = !clientControlled && settings.AutoAcceptTargets ? 2 : 0;
            
            // visualization is on only when the library draws the targets, speed is 1 when the
            // speed value is above Normal, and the remaining fields are fixed.
            return new CalibrationStruct
            {
                method = method,
                visualization = clientControlled ? 0 : 1,
                displayDevice = 0,
                speed = ((int)settings.CalibrationSpeed > (int)EyeGazeCalibrationSpeed.Normal) ? 1 : 0,
                autoAccept = autoAccept,
                targetShape = 2,
                backgroundBrightness = 220,
                foregroundBrightness = 250,
                targetSize = targetSize,
                targetFilename = ""
            };
        }

        public override void FinishCalibration()
        {
            // Stores the current calibration under CalibrationId for LoadCalibration.
            MyGazeWrapper.SaveCalibration(CalibrationId);
        }

        public static void LoadCalibration()
        {
            // Static so it can be called without a calibrator instance.
            MyGazeWrapper.LoadCalibration(CalibrationId);
        }

        /// <summary>
        /// Queries points 1 to _pointCalibrated. A point whose quality query fails is skipped, and
        /// the number of missing points is logged. Each score is 1 minus qualityIndex for the
        /// selected eye; Average and any other eye type average the two eyes, so left 0.2 and right
        /// 0.4 give 1 − 0.3 = 0.7.
        /// </summary>
        public IEnumerable<CalibrationPointResult> GetCalibrationPointResults()
        {
            var results = new List<MyGazeCalibrationPointResult>(_pointCalibrated);
            for (int i = 1; i <= _pointCalibrated; i++)
            {
                CalibrationPointQualityStruct leftQuality = new CalibrationPointQualityStruct();
                CalibrationPointQualityStruct rightQuality = new CalibrationPointQualityStruct();
                if (MyGazeWrapper.GetCalibrationQuality(i, ref leftQuality, ref rightQuality) == MyGazeReturnCode.RET_SUCCESS)
                {
                    var score = 0.0;
                    switch (_device.SelectedEyeType)
                    {
                        case EyeGazeEyeType.Left:
                        case EyeGazeEyeType.LeftDominant:
                        {
                            score = 1 - leftQuality.qualityIndex;
                            break;
                        }
                        case EyeGazeEyeType.Right:
                        case EyeGazeEyeType.RightDominant:
                        {
                            score = 1 - rightQuality.qualityIndex;
                            break;
                        }
                        case EyeGazeEyeType.Average:
                        default:
                        {
                            score = 1 - (leftQuality.qualityIndex + rightQuality.qualityIndex) / 2;
                            break;
                        }
                    }

                    // The position always comes from the left-eye struct. The point number i is
                    // what the improve path passes to RecalibrateOnePoint.
                    results.Add(new MyGazeCalibrationPointResult(
                        new Point(leftQuality.positionX, leftQuality.positionY),
                        score, 
                        _pointCalibrated,
                        i)
                        );
                }
            }

            if (results.Count != _pointCalibrated)
            {
                Logger.Instance.Error($"MyGaze - failed to get {_pointCalibrated - results.Count} calibration point results");
            }
            return results;
        }

        public IEnumerable<CalibrationPointResult> GetPointsToImprove()
        {
            // Which points count as bad is decided by IsBad on each result.
            return GetCalibrationPointResults().Where(p => p.IsBad);
        }

        /// <summary>
        /// Lazily yields each point passed through SnapToOriginalRect of a ScaledRect at 0.9 of the
        /// bounds.
        /// </summary>
        private static IEnumerable<Point> AdjustPointsToBoundEdges(IEnumerable<Point> points, Int32Rect bounds, int distanceFromEdge = 30)
        {
            var innerBounds = new ScaledRect(bounds, 0.9);

            foreach (var point in points)
            {
                yield return innerBounds.SnapToOriginalRect(point);
            }
        }
    }
