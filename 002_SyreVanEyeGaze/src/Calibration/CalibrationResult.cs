using SyreVan.Translation;

namespace SyreVan.EyeGaze.Calibration;

public enum CalibrationResult
{
    [Translate("UnCalibrated", "Eye Gaze Settings")] UnCalibrated,
    [Translate("Good Calibration", "Eye Gaze Settings")] GoodCalibration,
    [Translate("Average Calibration", "Eye Gaze Settings")] AverageCalibration,
    [Translate("Poor Calibration", "Eye Gaze Settings")] PoorCalibration,
    [Translate("Failed", "Eye Gaze Settings")] Failed,
    [Translate("Canceled", "Eye Gaze Settings")] Canceled,
    [Translate("Success", "Eye Gaze Settings")] ValidCalibration,
    [Translate("Calibration Finished", "Eye Gaze Settings")] UnknownCalibration,
    [Translate("No calibration required", "Eye Gaze Settings")] NoCalibrationRequired,
    [Translate("Not supported", "Eye Gaze Settings")] NotSupported,
}
