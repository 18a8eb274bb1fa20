/*
 * Target sizes from small to large with translatable labels; Medium aliases Normal.
 */
using SyreVan.Translation;

namespace SyreVan.EyeGaze.Calibration;

public enum EyeGazeCalibrationTargetSize
{
    [Translate("Small", "Eye Gaze Settings")] Small,
    [Translate("Normal", "Eye Gaze Settings")] Normal,
    [Translate("Large", "Eye Gaze Settings")] Large,
    Medium = Normal,
}
