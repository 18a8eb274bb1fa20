/*
 * Target movement speeds from slowest to fastest, each with a translatable label; the last three
 * members alias existing values.
 */
using SyreVan.Translation;

namespace SyreVan.EyeGaze.Calibration;

public enum EyeGazeCalibrationSpeed
{
    [Translate("Slowest", "Eye Gaze Settings")] Slowest,
    [Translate("Slow", "Eye Gaze Settings")] Slow,
    [Translate("Normal", "Eye Gaze Settings")] Normal,
    [Translate("Fast", "Eye Gaze Settings")] Fast,
    [Translate("Fastest", "Eye Gaze Settings")] Fastest,
    VerySlow = Slowest,
    Medium = Normal,
    VeryFast = Fastest,
}
