namespace SyreVan.EyeGaze.Calibration;

public enum CalibrationStatus
{
    NotCalibrating,
    Calibrating,
    Canceling,
}
