/*
 * Supported camera families plus None, Auto and mouse emulation, each with a display label that
 * can differ from the member name, as for LC and SmartEye. The trailing aliases map other names
 * onto these values, so an alias compares equal to its target.
 */
using SyreVan.Translation;

namespace SyreVan.EyeGaze.Device;

public enum EyeGazeCameraType
{
    [Translate("None", "Eye Gaze Settings")] None,
    [Translate("Alea", "Eye Gaze Settings")] Alea,
    [Translate("Tobii", "Eye Gaze Settings")] Tobii,
    [Translate("EyeTech", "Eye Gaze Settings")] EyeTech,
    [Translate("MyGaze", "Eye Gaze Settings")] MyGaze,
    [Translate("SeeTech", "Eye Gaze Settings")] SeeTech,
    [Translate("Eyegaze Edge", "Eye Gaze Settings")] LC,
    [Translate("Irisbond", "Eye Gaze Settings")] Irisbond,
    [Translate("Lumin-i", "Eye Gaze Settings")] SmartEye,
    [Translate("Auto", "Eye Gaze Settings")] Auto,
    [Translate("Mouse Emulation", "Eye Gaze Settings")] MouseEmulation,
    Unknown = None,
    Integrated = Alea,
    vidaGAZEMOBILE = Alea,
    ScreenBased = Tobii,
    UsbCamera = MyGaze,
    LCTech = LC,
    SMARTEYE = SmartEye,
}
