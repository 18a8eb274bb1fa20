using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.ComputerSettings
{
    public enum AccessDeviceType
    {
        [Translate("Pointer", "Access Settings")]
        Pointer = 0,
        [Translate("Touch", "Access Settings")]
        Touch = 1,
        [Translate("Switches", "Access Settings")]
        Switches = 2,
        [Translate("Joystick", "Access Settings")]
        Joystick = 3,
        [Translate("Eye Gaze", "Access Settings")]
        EyeGaze = 4,
        [Translate("Voice Recognition", "Access Settings")]
        VoiceRecognition = 5,
        MousePointer = Pointer,
        // Names the input code uses.
        PointingDevice = Pointer,
        TouchScreen = Touch,
        Switch = Switches,
        ExternalSwitches = Switches,
        Keyboard = Switches,
        JoystickMouse = Joystick,
        TrackPad = Joystick,
        EyeGazeAccessDevice = EyeGaze,
        Desktop = EyeGaze,
        Controller = EyeGaze,
        Dwell = 6, Eyes = EyeGaze, Scanning = 7,
        ComputerControlSwitch = EyeGaze
    }

    public enum ShowViewerTitleBarType
    {
        /// <summary>
        /// Translators: Main Frame Show Menu Bar
        /// </summary>
        [Translate("Hide menu bar (press F12 or touch screen corners to show)", "Computer Settings")]
        HideMenuBar,
        /// <summary>
        /// Translators: Main Frame Show Menu Bar
        /// </summary>
        [Translate("Show menu bar", "Computer Settings")]
        ShowMenuBar,
        /// <summary>
        /// Translators: Main Frame Show Menu Bar
        /// </summary>
        [Translate("Hide menu bar (press F12 to show)", "Computer Settings")]
        HideMenuBarNoTouchToShow,
        Never = HideMenuBarNoTouchToShow, Yes = ShowMenuBar
    }

    public enum SwitchAdapterType
    {
        /// <summary>
        /// Translators: Access Switch Settings
        /// </summary>  
        [Translate("None", "Computer Settings")]
        None,
        /// <summary>
        /// Translators: Access Switch Settings
        /// </summary>
        [Translate("Joystick/Game controller", "Computer Settings")]
        Joystick,
        /// <summary>
        /// Translators: Access Switch Settings
        /// </summary>
        [Translate("Keyboard", "Computer Settings")]
        Keyboard = 3,
        /// <summary>
        /// Translators: Access Switch Settings
        /// </summary>
        [Translate("Mouse", "Computer Settings")]
        Mouse = 6,
        /// <summary>
        /// Translators: Access Switch Settings
        /// </summary>
        [Translate("Third party input device", "Computer Settings")]
        Sensory = 8,
        /// <summary>
        /// Translators: Access Switch Settings
        /// </summary>
        [Translate("Touch screen", "Computer Settings")]
        Touch = 9,
        [Translate("Lorladex switches", "Computer Settings")]
        LakeBLESwitches = 10,
        // Names the input code uses.
        EyeGaze = Joystick,
        ThreeFiftyDegrees = Keyboard,
        TouchScreenTap = Mouse,
        TouchPadTap = Sensory,
        SensoryDevice = Sensory,
        TouchScreenHold = Touch,
        IntegratedScanTablet = LakeBLESwitches,
        Lake = LakeBLESwitches,
    }

    public interface IHardwareAvailabilityService
    {
        bool InTabletMode { get; }
    }
}
