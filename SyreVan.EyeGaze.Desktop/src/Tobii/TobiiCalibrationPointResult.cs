/*
 * Scores how tightly one calibration target's gaze samples cluster. The constructor takes the
 * target's normalised position and the tracker's per-sample data. It keeps, for each eye it
 * includes, only the samples the tracker marked as valid and used. Each eye's samples are scored
 * separately, and the two scores are averaged into the value passed to CalculateScore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Common;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;
using Tobii.StreamEngine;

namespace SyreVan.EyeGaze.Desktop.Tobii
{
    public class TobiiCalibrationPointResult : CalibrationPointResult
    {
        public Point NormalisedPosition { get; }
        public TobiiCalibrationPointResult(Point normalisedPosition, IEnumerable<tobii_calibration_point_data_t> data,  EyeGazeEyeType eyeType, Int32Rect monitorBounds)
        {
            NormalisedPosition = normalisedPosition;
            Position = TobiiWrapper.ScaleNormalisedPoint(NormalisedPosition, monitorBounds);
            // Left is dropped only for the right-eye types and right only for the left-eye types,
            // so Either keeps both eyes.
            var includeLeft = eyeType != EyeGazeEyeType.RightOnly && eyeType != EyeGazeEyeType.Right;
            var includeRight = eyeType != EyeGazeEyeType.LeftOnly && eyeType != EyeGazeEyeType.Left;

            var leftData = includeLeft
                ? data.Where(dp => dp.left_status == tobii_calibration_point_status_t.TOBII_CALIBRATION_POINT_STATUS_VALID_AND_USED_IN_CALIBRATION).Select(dp => dp.left_mapping_xy)
                : null;
            var rightData = includeRight
                ? data.Where(dp => dp.right_status == tobii_calibration_point_status_t.TOBII_CALIBRATION_POINT_STATUS_VALID_AND_USED_IN_CALIBRATION).Select(dp => dp.right_mapping_xy)
                : null;
            
            // An eye that was excluded or has no valid samples is removed here, so it does not
            // pull the average toward zero.
            var allValidData = new[] { leftData?.Select(d => new Point(d.x, d.y)), rightData?.Select(d => new Point(d.x, d.y)) }.Where(dataSet => dataSet != null && dataSet.Any());

            // Example: a left-eye spread of 0.2 and a right-eye spread of 0.4 give 0.3; with no
            // usable eye at all the worst-case value 1 is used.
            var distribution = allValidData.Any() ? allValidData.Sum(dataSet => GetDistribution(dataSet, NormalisedPosition)) / allValidData.Count() : 1;
            Score = CalculateScore(distribution);
        }

        private static double GetDistribution(IEnumerable<Point> points, Point truePosition)
        {
            // Only mapped points strictly above 0 and up to 1 on both axes count, so samples at 0
            // or off screen are ignored.
            var validPoints = points.Where(p => p.X > 0 && p.X <= 1 && p.Y > 0 && p.Y <= 1).ToList();
            // With no valid samples the centre is a default-constructed point, and only the true
            // position's distance to it is measured.
            var average = !validPoints.Any() ? new Point() : new Point(validPoints.Average(p => p.X), validPoints.Average(p => p.Y));
            // The target's own distance from the sample centre is added to the sample spreads, so
            // a tight cluster in the wrong place still scores badly.
            var distances = validPoints.Concat(new[] { truePosition }).Select(p => MathEx.Distance(p, average)).Where(v => v >= 0 && v <= 1);
            // Distances outside 0 to 1 are discarded, so this empty case arises only when every
            // distance, including the target's, falls outside that range.
            if (!distances.Any())
            {
                return 1;
            }

            return distances.Average();   
        }

        private static Point ToCommonPoint(TobiiVector2 vector) => new Point(Math.Round(vector.x, 1), Math.Round(vector.y, 1));
    }
}
