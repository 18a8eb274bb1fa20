/*
 * Holds the Computer Control plug-in's fixed values: bounds for mouse glide and rotation speed,
 * and string IDs for its live cells, its windows auto-content cell and its commands. Apart from
 * the keyboard plug-in ID, every ID is ComputerControlPlugInID followed by a dot and a suffix, all
 * joined at compile time, so changing that one prefix renames every ID together. Public IDs can be
 * used from other assemblies, while the command IDs are internal to this one. Rotation bounds run
 * opposite to glide bounds because a larger seconds-per-rotation value is slower, and
 * GlideSpeedRange works out to 200 − 5 = 195.
 */
namespace SyreVan.Grids.Storage.PlugIns.ComputerControl
{
    /// <summary>
    /// Common internal defitions for the Computer Control plug-in.
    /// </summary>
    public static class ComputerControlConstants
    {
        #region Mouse Speed and Rotation

        /// <summary>
        /// The slowest speed that the glide mouse command supports, in mouse pixels per second.
        /// </summary>
        public const int MinMouseGlideSpeed = 5;

        /// <summary>
        /// The fastest speed that the glide mouse command supports, in mouse pixels per second.
        /// </summary>
        public const int MaxMouseGlideSpeed = 200;

        /// <summary>
        /// The slowest speed that the rotation mouse command supports, in seconds for full rotation.
        /// </summary>
        public const int MaxSecondsPerRotation = 250;

        /// <summary>
        /// The fastest speed that the rotation mouse command supports, in seconds for full rotation.
        /// </summary>
        public const int MinSecondsPerRotation = 2;

        /// <summary>
        /// The number of speeds that can be selected for either mouse mode.
        /// </summary>
        public const int GlideSpeedRange = MaxMouseGlideSpeed - MinMouseGlideSpeed;

        #endregion

        /// <summary>
        /// The commonly used plugin ID for the Computer Control plugin.
        /// </summary>
        public const string ComputerControlPlugInID = "ComputerControl";

        /// <summary>
        /// The ID for the current keyboard live cell.
        /// </summary>
        public const string CurrentKeyboardLiveCellID = ComputerControlPlugInID + ".CurrentKeyboard";

        /// <summary>
        /// The keyboard plug-in's unique identifier.
        /// </summary>
        public const string ComputerControlKeyboardPlugInID = "ComputerControlKeyboard";

        /// <summary>
        /// The ID for the windows auto content cell.
        /// </summary>
        public const string WindowsAutoContentCellID = ComputerControlPlugInID + ".Windows";

        #region Command Ids

        /// <summary>
        /// Gives "ComputerControl.MoreWindows"; each command ID below is formed the same way and,
        /// being internal, can only be named from inside this assembly.
        /// </summary>
        internal const string MoreWindowsCommandId = ComputerControlPlugInID + ".MoreWindows";

        internal const string KeyboardCommandId = ComputerControlPlugInID + ".Keyboard";
        internal const string CapsLockCommandId = ComputerControlPlugInID + ".CapsLock";
        internal const string ControlCommandId = ComputerControlPlugInID + ".Control";
        internal const string AltCommandId = ComputerControlPlugInID + ".Alt";
        internal const string AdvancedKeyboardCommandId = ComputerControlPlugInID + ".AdvancedKeyboard";
        /// <summary>
        /// The stored value is the prefix plus a suffix, not the constant name, and for these two
        /// language commands the suffix drops the word Language, giving
        /// ComputerControl.NextKeyboard and ComputerControl.SetKeyboard.
        /// </summary>
        internal const string NextKeyboardLanguageCommandId = ComputerControlPlugInID + ".NextKeyboard";
        internal const string SetKeyboardLanguageCommandId = ComputerControlPlugInID + ".SetKeyboard";

        /// <summary>
        /// Mouse pointer command IDs for absolute, focus-relative and relative moves, moving to the
        /// next screen, and alignment; in this group each suffix equals the constant name without
        /// CommandId.
        /// </summary>
        internal const string MoveMouseToCommandId = ComputerControlPlugInID + ".MoveMouseTo";
        internal const string MoveMouseRelativeToFocusedCommandId = ComputerControlPlugInID + ".MoveMouseRelativeToFocused";
        internal const string MoveMouseByCommandId = ComputerControlPlugInID + ".MoveMouseBy";
        internal const string MoveMouseToNextScreenCommandId = ComputerControlPlugInID + ".MoveMouseToNextScreen";
        internal const string AlignMouseCommandId = ComputerControlPlugInID + ".AlignMouse";
        /// <summary>
        /// Angle, rotation and speed command IDs; each suffix again matches its constant name
        /// without CommandId, so SetMouseAngleCommandId holds ComputerControl.SetMouseAngle.
        /// </summary>
        internal const string SetMouseAngleCommandId = ComputerControlPlugInID + ".SetMouseAngle";
        internal const string ChangeMouseAngleCommandId = ComputerControlPlugInID + ".ChangeMouseAngle";
        internal const string StartRotationWithDirectionCommandId = ComputerControlPlugInID + ".StartRotationWithDirection";
        internal const string SetMouseSpeedCommandId = ComputerControlPlugInID + ".SetMouseSpeed";
        internal const string MouseSpeedSlowerCommandId = ComputerControlPlugInID + ".MouseSpeedSlower";
        internal const string MouseSpeedFasterCommandId = ComputerControlPlugInID + ".MouseSpeedFaster";
        internal const string MouseSpeedCommandId = ComputerControlPlugInID + ".MouseSpeed";
        internal const string RotationSpeedCommandId = ComputerControlPlugInID + ".RotationSpeed";
        internal const string GlideMouseCommandId = ComputerControlPlugInID + ".GlideMouse";
        /// <summary>
        /// Dwell command IDs: one whose suffix names cancelling dwell, and four whose suffixes name
        /// a move, click, double-click or drag on dwell.
        /// </summary>
        internal const string CancelMouseDwellCommandId = ComputerControlPlugInID + ".CancelMouseDwell";
        internal const string MouseMoveOnDwellCommandId = ComputerControlPlugInID + ".MouseMoveOnDwell";
        internal const string MouseClickOnDwellCommandId = ComputerControlPlugInID + ".MouseClickOnDwell";
        internal const string MouseDoubleClickOnDwellCommandId = ComputerControlPlugInID + ".MouseDoubleClickOnDwell";
        internal const string MouseDragPointerOnDwellCommandId = ComputerControlPlugInID + ".MouseDragPointerOnDwell";
        /// <summary>
        /// Direct click IDs are separate values from the on-dwell ones above, so
        /// ComputerControl.MouseClick and ComputerControl.MouseClickOnDwell are distinct IDs.
        /// </summary>
        internal const string MouseClickCommandId = ComputerControlPlugInID + ".MouseClick";
        internal const string MouseDoubleClickCommandId = ComputerControlPlugInID + ".MouseDoubleClick";

        internal const string MouseDragClickCommandId = ComputerControlPlugInID + ".MouseDragClick";

        /// <summary>
        /// Button selection and wheel IDs; the two wheel constants end in ButtonCommandId, but
        /// their values are ComputerControl.MouseWheelUp and ComputerControl.MouseWheelDown,
        /// without Button.
        /// </summary>
        internal const string SelectLeftMouseButtonCommandId = ComputerControlPlugInID + ".SelectLeftMouseButton";
        internal const string SelectRightMouseButtonCommandId = ComputerControlPlugInID + ".SelectRightMouseButton";
        internal const string SelectMiddleMouseButtonCommandId = ComputerControlPlugInID + ".SelectMiddleMouseButton";
        internal const string MouseWheelUpButtonCommandId = ComputerControlPlugInID + ".MouseWheelUp";
        internal const string MouseWheelDownButtonCommandId = ComputerControlPlugInID + ".MouseWheelDown";

        /// <summary>
        /// Window command IDs. Three suffixes differ from their constant names: ChangeWindowWidth,
        /// ChangeWindowHeight and ResizeWindowTo hold ComputerControl.WindowWidth,
        /// ComputerControl.WindowHeight and ComputerControl.WindowSize.
        /// </summary>
        internal const string RunCommandId = ComputerControlPlugInID + ".Run";
        internal const string FindWindowCommandId = ComputerControlPlugInID + ".FindWindow";
        internal const string MaximiseWindowCommandId = ComputerControlPlugInID + ".MaximiseWindow";
        internal const string MinimiseWindowCommandId = ComputerControlPlugInID + ".MinimiseWindow";
        internal const string RestoreWindowCommandId = ComputerControlPlugInID + ".RestoreWindow";
        internal const string ChangeWindowWidthCommandId = ComputerControlPlugInID + ".WindowWidth";
        internal const string ChangeWindowHeightCommandId = ComputerControlPlugInID + ".WindowHeight";
        internal const string ResizeWindowToCommandId = ComputerControlPlugInID + ".WindowSize";
        internal const string MoveWindowToCommandId = ComputerControlPlugInID + ".MoveWindowTo";
        internal const string MoveWindowByCommandId = ComputerControlPlugInID + ".MoveWindowBy";
        internal const string MoveWindowToNextScreenCommandId = ComputerControlPlugInID + ".MoveWindowToNextScreen";
        internal const string CloseWindowCommandId = ComputerControlPlugInID + ".CloseWindow";
        internal const string NextWindowCommandId = ComputerControlPlugInID + ".PreviousWindow";
        internal const string PreviousWindowCommandId = ComputerControlPlugInID + ".NextWindow";
        internal const string FlipThroughWindowsCommandId = ComputerControlPlugInID + ".FlipThroughWindows";
        internal const string ShowDesktopCommandId = ComputerControlPlugInID + ".ShowDesktop";

        internal const string DockCommandId = ComputerControlPlugInID + ".Dock";

        /// <summary>
        /// In the first two of these IDs the value repeats the prefix word, giving
        /// ComputerControl.ComputerControlWindowSmaller and
        /// ComputerControl.ComputerControlWindowLarger.
        /// </summary>
        internal const string ComputerControlWindowSmallerCommandId = ComputerControlPlugInID + ".ComputerControlWindowSmaller";
        internal const string ComputerControlWindowLargerCommandId = ComputerControlPlugInID + ".ComputerControlWindowLarger";
        internal const string MoveGridWindowToNextScreenCommandId = ComputerControlPlugInID + ".MoveGridWindowToNextScreen";
        internal const string AlignGridWindowCommandId = ComputerControlPlugInID + ".AlignGridWindow";

        #endregion

        #region Device Volume Live Cell

        /// <summary>
        /// The plugin ID for the live cell to control the current output device volume and mute state.
        /// </summary>
        public const string DeviceVolumeLiveCellId = ComputerControlPlugInID + ".DeviceVolumeCell";

        /// <summary>
        /// Volume and mute command IDs use suffixes that differ from the live cell's
        /// DeviceVolumeCell suffix, so ComputerControl.DeviceVolume and
        /// ComputerControl.DeviceVolumeCell remain distinct IDs.
        /// </summary>
        internal const string DeviceVolumeCommandId = ComputerControlPlugInID + ".DeviceVolume";
        internal const string DeviceMuteCommandId = ComputerControlPlugInID + ".DeviceMute";

        #endregion
    }
}
