using SyreVan.Translation;

namespace SyreVan.EyeGaze.Calibration;

public enum EyeGazeCalibrationPattern
{
    [Translate("None", "Eye Gaze Settings")] None,
    [Translate("One target", "Eye Gaze Settings")] OnePoint,
    [Translate("Two targets", "Eye Gaze Settings")] TwoPoint,
    [Translate("Three targets", "Eye Gaze Settings")] ThreePoint,
    [Translate("Four targets", "Eye Gaze Settings")] FourPoint,
    [Translate("Five targets", "Eye Gaze Settings")] FivePoint,
    [Translate("Six targets", "Eye Gaze Settings")] SixPoint,
    [Translate("Seven targets", "Eye Gaze Settings")] SevenPoint,
    [Translate("Eight targets", "Eye Gaze Settings")] EightPoint,
    [Translate("Nine targets", "Eye Gaze Settings")] NinePoint,
    [Translate("Ten targets", "Eye Gaze Settings")] TenPoint,
    [Translate("Eleven targets", "Eye Gaze Settings")] ElevenPoint,
    [Translate("Twelve targets", "Eye Gaze Settings")] TwelvePoint,
    [Translate("Thirteen targets", "Eye Gaze Settings")] ThirteenPoint,
    [Translate("Fourteen targets", "Eye Gaze Settings")] FourteenPoint,
    [Translate("Fifteen targets", "Eye Gaze Settings")] FifteenPoint,
    [Translate("Sixteen targets", "Eye Gaze Settings")] SixteenPoint,
    [Translate("Thirteen targets (corners)", "Eye Gaze Settings")] ThirteenPointCorners,
}
