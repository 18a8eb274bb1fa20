/*
 * Holds the string IDs for the access settings plug-in: public live cell IDs and internal command
 * IDs. Most are built by joining the Settings prefix, a dot and a name, so
 * EyeGazeDistanceLiveCellID is Settings.Distance. As constant interpolated strings they are fixed
 * at compile time and can appear in attributes and switch cases.
 */
namespace SyreVan.Grids.Storage.PlugIns.Access;

public static class AccessConstants
{
    /// <summary>
    /// Public constants are copied into assemblies that reference them at compile time, so changing
    /// this or any public ID needs those assemblies rebuilt; every ID below built from it changes
    /// with it, except the literal EyeGazeMonitorLiveCellID.
    /// </summary>
    public const string AccessPlugInID = "Settings";

    /// <summary>
    /// Written as a literal, yet it yields the same Settings-prefixed form as the interpolated IDs.
    /// </summary>
    public const string EyeGazeMonitorLiveCellID = "Settings.EyeGazeMonitor";
    public const string EyeGazeEyeVisibilityLiveCellID = $"{AccessPlugInID}" + "." + "EyeVisibility";
    public const string EyeGazeDistanceIndicatorLiveCellID = $"{AccessPlugInID}" + "." + "DistanceIndicator";
    public const string EyeGazeDistanceLiveCellID = $"{AccessPlugInID}" + "." + "Distance";
    public const string EyeGazeHeadAngleLiveCellID = $"{AccessPlugInID}" + "." + "HeadAngle";
    public const string EyeGazeTrackStatusLiveCellID = $"{AccessPlugInID}" + "." + "TrackStatus";
    public const string IlluminationModeLiveCellId = $"{AccessPlugInID}" + "." + "IlluminationMode";

    internal const string CalibrateEyeGazeCommandId = $"{AccessPlugInID}CalibrateEyeGaze";
    internal const string ImproveEyeGazeCalibrationCommandId = $"{AccessPlugInID}ImproveEyeGazeCalibration";
    internal const string EyeGazeVideoMonitorToggleCommandId = $"{AccessPlugInID}" + "." + "EyeGazeVideoMonitorToggleCommandId";
    /// <summary>
    /// Eye gaze settings commands come in groups of three, a shorter step, a longer step and a
    /// plain command for the value, here for selection dwell, computer control dwell, zoom
    /// magnification and zoom time.
    /// </summary>
    internal const string EyeGazeDwellShorterCommandId = $"{AccessPlugInID}" + "." + "EyeGazeDwellShorter";
    internal const string EyeGazeDwellLongerCommandId = $"{AccessPlugInID}" + "." + "EyeGazeDwellLonger";
    internal const string EyeGazeDwellCommandId = $"{AccessPlugInID}" + "." + "EyeGazeDwell";
    internal const string EyeGazeComputerControlDwellShorterCommandId = $"{AccessPlugInID}" + "." + "EyeGazeComputerControlDwellShorter";
    internal const string EyeGazeComputerControlDwellLongerCommandId = $"{AccessPlugInID}" + "." + "EyeGazeComputerControlDwellLonger";
    internal const string EyeGazeComputerControlDwellCommandId = $"{AccessPlugInID}" + "." + "EyeGazeComputerControlDwell";
    internal const string EyeGazeZoomMagnificationIncreaseCommandId = $"{AccessPlugInID}" + "." + "EyeGazeZoomMagnificationIncrease";
    internal const string EyeGazeZoomMagnificationDecreaseCommandId = $"{AccessPlugInID}" + "." + "EyeGazeZoomMagnificationDecrease";
    internal const string EyeGazeZoomMagnificationCommandId = $"{AccessPlugInID}" + "." + "EyeGazeZoomMagnification";
    internal const string EyeGazeZoomTimeShorterCommandId = $"{AccessPlugInID}" + "." + "EyeGazeZoomTimeShorter";
    internal const string EyeGazeZoomTimeLongerCommandId = $"{AccessPlugInID}" + "." + "EyeGazeZoomTimeLonger";
    internal const string EyeGazeZoomTimeCommandId = $"{AccessPlugInID}" + "." + "EyeGazeZoomTime";
    /// <summary>
    /// The ID text here is Settings.SpeakTrackStatus, without the EyeGaze part the constant name
    /// carries.
    /// </summary>
    internal const string EyeGazeSpeakTrackStatusId = $"{AccessPlugInID}" + "." + "SpeakTrackStatus";
    /// <summary>
    /// The pointer commands mirror the eye gaze groups one for one, with Pointer in place of
    /// EyeGaze in both name and text.
    /// </summary>
    internal const string PointerDwellShorterCommandId = $"{AccessPlugInID}" + "." + "PointerDwellShorter";
    internal const string PointerDwellLongerCommandId = $"{AccessPlugInID}" + "." + "PointerDwellLonger";
    internal const string PointerDwellCommandId = $"{AccessPlugInID}" + "." + "PointerDwell";
    internal const string PointerComputerControlDwellShorterCommandId = $"{AccessPlugInID}" + "." + "PointerComputerControlDwellShorter";
    internal const string PointerComputerControlDwellLongerCommandId = $"{AccessPlugInID}" + "." + "PointerComputerControlDwellLonger";
    internal const string PointerComputerControlDwellCommandId = $"{AccessPlugInID}" + "." + "PointerComputerControlDwell";
    internal const string PointerZoomMagnificationIncreaseCommandId = $"{AccessPlugInID}" + "." + "PointerZoomMagnificationIncrease";
    internal const string PointerZoomMagnificationDecreaseCommandId = $"{AccessPlugInID}" + "." + "PointerZoomMagnificationDecrease";
    internal const string PointerZoomMagnificationCommandId = $"{AccessPlugInID}" + "." + "PointerZoomMagnification";
    internal const string PointerZoomTimeShorterCommandId = $"{AccessPlugInID}" + "." + "PointerZoomTimeShorter";
    internal const string PointerZoomTimeLongerCommandId = $"{AccessPlugInID}" + "." + "PointerZoomTimeLonger";
    internal const string PointerZoomTimeCommandId = $"{AccessPlugInID}" + "." + "PointerZoomTime";
    /// <summary>
    /// Touch has only the selection dwell group, with no computer control or zoom commands.
    /// </summary>
    internal const string TouchDwellShorterCommandId = $"{AccessPlugInID}" + "." + "TouchDwellShorter";
    internal const string TouchDwellLongerCommandId = $"{AccessPlugInID}" + "." + "TouchDwellLonger";
    internal const string TouchDwellCommandId = $"{AccessPlugInID}" + "." + "TouchDwell";
    /// <summary>
    /// The ID text spells Scanspeed with a lowercase s, unlike the constant names; the string, not
    /// the name, is the ID.
    /// </summary>
    internal const string ScanSpeedSlowerCommandId = $"{AccessPlugInID}" + "." + "ScanspeedSlower";
    internal const string ScanSpeedFasterCommandId = $"{AccessPlugInID}" + "." + "ScanspeedFaster";
    internal const string ScanSpeedCommandId = $"{AccessPlugInID}" + "." + "Scanspeed";
    /// <summary>
    /// Separate IDs for eye gaze and pointer, matching the split in the groups above.
    /// </summary>
    internal const string SetEyeGazeComputerControlAccessCommandId = $"{AccessPlugInID}" + "." + "SetEyeGazeComputerControlAccess";
    internal const string SetPointerComputerControlAccessCommandId = $"{AccessPlugInID}" + "." + "SetPointerComputerControlAccess";
    internal const string FastTypingDwellCommandId = $"{AccessPlugInID}" + "." + "FastTypingDwell";
    internal const string FastTypingCommandId = $"{AccessPlugInID}" + "." + "FastTyping";
    internal const string IlluminationModeToggleCommandId = $"{AccessPlugInID}" + "." + "IlluminationMode";
    internal const string PositioningGuideCommandId = $"{AccessPlugInID}" + "." + "PositioningGuide";
    /// <summary>
    /// RestAll sits beside one rest ID per access mode: eye gaze, touch, pointer, switch and voice
    /// recognition.
    /// </summary>
    internal const string RestAllCommandId = $"{AccessPlugInID}" + "." + "RestAll";
    internal const string RestEyeGazeCommandId = $"{AccessPlugInID}" + "." + "RestEyeGaze";
    internal const string RestTouchCommandId = $"{AccessPlugInID}" + "." + "RestTouch";
    internal const string RestPointerCommandId = $"{AccessPlugInID}" + "." + "RestPointer";
    internal const string RestSwitchCommandId = $"{AccessPlugInID}" + "." + "RestSwitch";
    internal const string RestVoiceRecognitionCommandId = $"{AccessPlugInID}" + "." + "RestVoiceRecognition";
}
