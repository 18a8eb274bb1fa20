/*
 * Runs a SeeTech calibration by applying the chosen pattern through the native wrapper, then
 * starting calibration with wait set and a 60000 timeout. The outcome is delivered through
 * CalibrationResultReceived rather than returned. It reports Succeeded only when the start call
 * returns success and the library also reports a valid calibration.
 */
using System;
using System.Collections.Generic;
using SyreVan.EyeGaze.Calibration;
using SyreVan.EyeGaze.Device;

namespace SyreVan.EyeGaze.Desktop.SeeTech
{
    public class SeeTechCalibrator : ICalibratable
    {
        public event EventHandler<CalibrationResult> CalibrationResultReceived;

        public void Calibrate(IEyeGazeSettings settings, IEnumerable<CalibrationPointResult> recalibrationPoints)
        {
            SetCalibrationPattern(settings.CalibrationPattern);
            SeeTechReturnCode result = SeeTechWrapper.Calibration(true, 60000);
            bool isValid = SeeTechWrapper.IsCalibrationValid();
            // Both checks must pass, so a success code paired with an invalid calibration still
            // yields Failed.
            CalibrationResult cResult = (result == SeeTechReturnCode.ERR_SUCCESS && isValid ? CalibrationResult.Succeeded : CalibrationResult.Failed);
            FireCalibrationResultReceived(cResult);
        }

        private static void SetCalibrationPattern(EyeGazeCalibrationPattern calibrationPattern)
        {
            // Pattern codes sent to the library are 1 for two-point, 2 for five-point and 3 for
            // nine-point. Any other pattern keeps this initial 1, the two-point code.
            int pattern = 1;
            switch (calibrationPattern)
            {
                case EyeGazeCalibrationPattern.Two_Point:
                    pattern = 1;
                    break;
                case EyeGazeCalibrationPattern.Five_Point:
                    pattern = 2;
                    break;
                case EyeGazeCalibrationPattern.Tobii_Nine_Point:
                    pattern = 3;
                    break;
                default:
                    break;
            }
            SeeTechWrapper.SetCalibrationPattern(pattern);
        }

        private void FireCalibrationResultReceived(CalibrationResult result)
        {
            // Raised with a null sender, so handlers cannot rely on the sender argument.
            CalibrationResultReceived?.Invoke(null, result);
        }
    }
}
