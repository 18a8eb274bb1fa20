/*
 * Calibration modes for Alea cameras with translatable labels; Remote aliases IntelliGaze.
 */
using SyreVan.Translation;

namespace SyreVan.EyeGaze.Device;

public enum AleaCalibrationSetting
{
    [Translate("IntelliGaze", "Eye Gaze Settings")] IntelliGaze,
    [Translate("Grid", "Eye Gaze Settings")] Grid,
    [Translate("Auto", "Eye Gaze Settings")] Auto,
    Remote = IntelliGaze,
}
