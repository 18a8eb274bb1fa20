/*
 * Platform features numbered explicitly 0 to 13 with translated category labels, followed by
 * further features with implicit numbers and aliases.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage
{
    public enum PlatformFeature
    {
        [Translate("Eye gaze", "Command Categories")]
        EyeGazeAccess = 0,
        [Translate("Pointer", "Command Categories")]
        PointerAccess = 1,
        [Translate("Switch settings", "Command Categories")]
        SwitchAccess = 2,
        [Translate("Touch settings", "Command Categories")]
        TouchAccess = 3,
        [Translate("Voice", "Command Categories")]
        VoiceAccess = 4,
        [Translate("Computer control", "Command Categories")]
        ComputerControl = 5,
        [Translate("Email", "Command Categories")]
        Email = 6,
        [Translate("Environment control", "Command Categories")]
        EnvironmentControl = 7,
        [Translate("Music and video", "Command Categories")]
        MusicVideo = 8,
        [Translate("Phone", "Command Categories")]
        Phone = 9,
        [Translate("Web browser", "Command Categories")]
        WebBrowser = 10,
        [Translate("Dwell", "Command Categories")]
        Dwell = 11,
        [Translate("Second Screen", "Command Categories")]
        SecondScreen = 12,
        [Translate("Share command", "Command Categories")]
        ShareCommand = 13,
        /// <summary>
        /// These continue implicitly from ShareCommand (13): TouchScreenMulti is 14 and Broadband
        /// is 24, and none has a Translate attribute.
        /// </summary>
        TouchScreenMulti, MouseEmulation, InTouch, AcceptOrCancel, FileExchange, IrReadyEnvironmentControl, PhotoViewAccess, GridPad, Eaze, AccessibilityCommands, Broadband,
        /// <summary>
        /// EyeGaze, ScanningAccess and TouchScreen equal 0, 2 and 3, so either name gives the same
        /// value.
        /// </summary>
        EyeGaze = EyeGazeAccess, ScanningAccess = SwitchAccess, TouchScreen = TouchAccess,
    }
}
