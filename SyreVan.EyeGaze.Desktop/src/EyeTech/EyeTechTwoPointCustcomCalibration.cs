/*
 * Corrects each frame's gaze with two custom points, giving each point a weight that falls off
 * linearly with distance from where the eye was measured. Each eye is corrected separately, and
 * the result is written back as the weighted gaze point that EyeTechDevice then scales to the
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.EyeGaze.Desktop.EyeTech
{
    /// <summary>
    /// Attempts to adjust for non linear errors like parallax.
    /// </summary>
    internal class EyeTechTwoPointCustcomCalibration : EyeTechCustomCalibration
    {
        internal EyeTechTwoPointCustcomCalibration(int calibrationId, IEnumerable<CustomCalibrationData> data, EyeTechDevice device)
            : base(calibrationId, data, device)
        {
        }

        public override void AdjustFrameData(ref QLFrameData data)
        {
            // Does nothing while switched off, so the frame passes through unchanged.
            if (!Enabled || !Data.Any())
            {
                return;
            }

            // Gaze values are divided by 100 so that they compare with the point averages and
            // targets.
            double xValue = (data.LeftEye.GazePoint.x / 100f);
            double yValue = (data.LeftEye.GazePoint.y / 100f);

            double xValue2 = (data.RightEye.GazePoint.x / 100f);
            double yValue2 = (data.RightEye.GazePoint.y / 100f);

            foreach (var calibrationPoint in Data)
            {
                // Each point adds its error times 1 minus the distance from its average. With x =
                // 0.5, average 0.3 and target 0.32, the weight is 0.8 and x becomes 0.516. The
                // second point starts from the value the first point already adjusted.
                xValue += (1 - Math.Abs(xValue - calibrationPoint.LeftAverage.X)) * (calibrationPoint.Target.X - calibrationPoint.LeftAverage.X);
                yValue += (1 - Math.Abs(yValue - calibrationPoint.LeftAverage.Y)) * (calibrationPoint.Target.Y - calibrationPoint.LeftAverage.Y);

                             xValue2 += (1 - Math.Abs(xValue2 - calibrationPoint.RightAverage.X)) * (calibrationPoint.Target.X - calibrationPoint.RightAverage.X);
                             yValue2 += (1 - Math.Abs(yValue2 - calibrationPoint.RightAverage.Y)) * (calibrationPoint.Target.Y - calibrationPoint.RightAverage.Y);
            }

            // When only one eye is found, its corrected value is used for both eyes, so the
            // missing eye cannot pull the average. With neither eye or both eyes found, both
            // values are kept.
            if (data.LeftEye.Found && !data.RightEye.Found)
            {
                xValue2 = xValue;
                yValue2 = yValue;
            }
            else if (data.RightEye.Found && !data.LeftEye.Found)
            {
                xValue = xValue2;
                yValue = yValue2;
            }

            // Multiplying the sum by 50 averages the two eyes and returns to the hundredths scale:
            // 0.40 and 0.42 give 41.
            data.WeightedGazePoint.x = (float)(xValue + xValue2) * 50;
              data.WeightedGazePoint.y = (float)(yValue + yValue2) * 50;

        }
    }
}
