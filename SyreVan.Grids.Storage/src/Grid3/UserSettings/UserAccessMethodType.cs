/*
 * Access method kinds; implicit members follow the one before, so TwoStep, Hierarchical and
 * InTouch are 8, 9 and 10.
 */
namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public enum UserAccessMethodType
{
    Pointer,
    GroupScanning,
    Elimination,
    JoystickScanning,
    Touch,
    EyeGaze,
    VoiceRecognition,
    GridPadButtons,
    // Names the input code uses.
    None,
    GridPad = GridPadButtons,
    TwoStep, Hierarchical, InTouch,
    Scanning = GroupScanning, TouchScreen = Touch, MouseEmulation = Pointer
}
