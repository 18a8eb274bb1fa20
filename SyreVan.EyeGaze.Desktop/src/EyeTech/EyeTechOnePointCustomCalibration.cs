/*
 * Applies a single custom point as a fixed per-eye bias in the EyeTech calibration slot. Turning
 * it on adds target minus average for each eye; turning it off sets both biases back to zero. The
 * base class reapplies the calibration after each change, so the bias takes effect then.
 */
using System;
using System.Linq;
using SyreVan.Common;

namespace SyreVan.EyeGaze.Desktop.EyeTech
{
    /// <summary>
    /// Applies a simple bias to the single point custom calibration
    /// </summary>
    internal class EyeTechOnePointCustomCalibration:EyeTechCustomCalibration
    {
        /// <summary>
        /// The single point is wrapped in a one-item array so the base class stores it like any
        /// other point list.
        /// </summary>
        internal EyeTechOnePointCustomCalibration(int calibrationId, CustomCalibrationData data, EyeTechDevice device):base(calibrationId, new[]{data},device)
        {
        }

        protected override void OnEnabledChanged()
        {
            if (Enabled)
            {
                var calibrationData = Data.Single();
                // Shift is target minus measured average: target (0.5, 0.5) and left average
                // (0.48, 0.53) give (0.02, -0.03).
                var leftShift = new Point(calibrationData.Target.X - calibrationData.LeftAverage.X,
                    calibrationData.Target.Y - calibrationData.LeftAverage.Y);

                var rightShift = new Point(calibrationData.Target.X - calibrationData.RightAverage.X,
                    calibrationData.Target.Y - calibrationData.RightAverage.Y);

                EyeTechWrapper.AddCalibrationBias(_calibrationId, QLEyeType.QL_EYE_TYPE_LEFT, (float)leftShift.X,
                    (float)leftShift.Y);
                EyeTechWrapper.AddCalibrationBias(_calibrationId, QLEyeType.QL_EYE_TYPE_RIGHT, (float)rightShift.X,
                    (float)rightShift.Y);

                Logger.Instance.Info($"Eye tech - Added calibration bias of: Left:{leftShift}, Right:{rightShift}");
            }
            else
            {
                // Zero bias undoes the shift, because the next ApplyCalibration call in the base
                // setter picks it up.
                EyeTechWrapper.AddCalibrationBias(_calibrationId, QLEyeType.QL_EYE_TYPE_LEFT, 0, 0);
                EyeTechWrapper.AddCalibrationBias(_calibrationId, QLEyeType.QL_EYE_TYPE_RIGHT, 0, 0);

                Logger.Instance.Info($"Eye tech - Removed calibration bias");
            }
        }
    }
}
