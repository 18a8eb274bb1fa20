/*
 * Three calibration states, with the trailing names as aliases for those values.
 */
namespace SyreVan.EyeGaze.Calibration;

public enum CalibrationStatus
{
    NotCalibrating,
    Calibrating,
    Canceling,
    Active = Calibrating,
    InProgress = Calibrating,
    Canceled = Canceling,
    Cancelled = Canceling,
}
