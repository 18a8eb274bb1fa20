using SyreVan.Translation;

namespace SyreVan.EyeGaze.Device;

public enum EyeGazeEyeType
{
    [Translate("Track both eyes", "Eye Gaze Settings")] BothEyes,
    [Translate("Ignore right eye", "Eye Gaze Settings")] LeftEye,
    [Translate("Ignore left eye", "Eye Gaze Settings")] RightEye,
    [Translate("Only one eye (left)", "Eye Gaze Settings")] LeftEyeOnly,
    [Translate("Only one eye (right)", "Eye Gaze Settings")] RightEyeOnly,
    [Translate("Track one eye", "Eye Gaze Settings")] RightOrLeft,
}
