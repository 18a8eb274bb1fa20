/*
 * Classifies each calibration result value as success or failure, as an extension method on the
 * result enum. Quality grades, recalibrate and accept requests, and saved custom calibrations
 * count as success, while cancel, restart, failure, invalid pattern and not-supported count as
 * failure.
 */
using System;

namespace SyreVan.EyeGaze.Calibration
{
    static public class CalibrationExtensions
    {
        static public bool IsSuccess(this CalibrationResult result)
        {
            switch (result)
            {
                case CalibrationResult.GoodCalibration:
                case CalibrationResult.AverageCalibration:
                case CalibrationResult.PoorCalibration:
                case CalibrationResult.ValidCalibration:
                case CalibrationResult.UnknownCalibration:
                case CalibrationResult.RecalibrateRequested:
                case CalibrationResult.RecalibrateAutomatically:
                case CalibrationResult.AcceptRequested:
                case CalibrationResult.CustomCalibrationSaved:
                    return true;
                case CalibrationResult.UnCalibrated:
                case CalibrationResult.Failed:
                case CalibrationResult.Canceled:
                case CalibrationResult.NoCalibrationRequired:
                case CalibrationResult.NotSupported:
                case CalibrationResult.Restarted:
                case CalibrationResult.InvalidCalibrationPattern:
                    return false;
                default:
                    // Any enum value not named in either group throws instead of quietly counting
                    // as success or failure, so a new result value must be added to one of the two
                    // lists.
                    throw new NotImplementedException($"Unexpected calibration result: {result}");
            }
        }
    }
}
