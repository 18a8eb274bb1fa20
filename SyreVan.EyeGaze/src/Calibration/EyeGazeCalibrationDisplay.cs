/*
 * Calibration target styles with translatable labels; Manufacturer makes EyeGazeCalibrationProcess
 * let the device run its own calibration. The trailing members are aliases of earlier values.
 */
using SyreVan.Translation;

namespace SyreVan.EyeGaze.Calibration;

public enum EyeGazeCalibrationDisplay
{
    [Translate("Circle", "Eye Gaze Settings")] Normal,
    [Translate("Floating balloon", "Eye Gaze Settings")] Balloon,
    [Translate("Flapping bird", "Eye Gaze Settings")] Bird,
    [Translate("Custom image", "Eye Gaze Settings")] Image,
    [Translate("Manufacturer", "Eye Gaze Settings")] Manufacturer,
    [Translate("Custom", "Eye Gaze Settings")] Custom,
    [Translate("Handset display", "Eye Gaze Settings")] HandsetDisplay,
    Dot = Normal,
    Balloons = Balloon,
    BlueBird = Bird,
    Symbol = Image,
}
