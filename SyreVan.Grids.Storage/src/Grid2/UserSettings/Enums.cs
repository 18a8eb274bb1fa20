/*
 * Defines enumerations for workspaces, cell highlighting, countdown indicators, auditory feedback,
 * mouse input and switch input. Only CellHighlightStyles is a flag set; each of the others takes a
 * single value.
 */
using System;

namespace SyreVan.Grids.Storage.Grid2.UserSettings
{
    public enum Workspace
    {
        /// <summary>
        /// The three special entries are negative and no entry uses 0, while 1 to 19 each name one
        /// workspace, so a positive value outside that range matches no named member.
        /// </summary>
        None = -3,
        Default = -2,
        Current = -1,
        TextChatMessages = 1,
        TextChat = 2,
        ComputerControl = 3,
        Sms = 4,
        Internet = 5,
        Email = 6,
        Media = 7,
        Calculator = 8,
        SymbolChat = 9,
        Clock = 10,
        Contacts = 11,
        Settings = 12,
        WordProcessor = 13,
        Skype = 14,
        Dvd = 15,
        ProgramControl = 16,
        WebCam = 17,
        Photos = 18,
        EnvironmentControl = 19
    }

    [Flags]
    public enum CellHighlightStyles
    {
        None = 0x0,
        /// <summary>
        /// Draw border around highlighted cell
        /// </summary>
        DrawBorder = 0x1,
        /// <summary>
        /// Colour cell background of selected cell
        /// </summary>
        ColourCellBackground = 0x2,
        Dot = 0x4,
        Magnify = 0x8,
        EyeDot = 0x10,
        AdvanceProgress = 0x20,
        /// <summary>
        /// The two combined members are fixed unions of single bits: Magnify | ColourCellBackground
        /// is 0x8 | 0x2 = 0xA, and AdvanceProgress | DrawBorder is 0x20 | 0x1 = 0x21.
        /// </summary>
        MagnifyAndColourCellBackground = Magnify | ColourCellBackground,
        ProgressAndBorder = AdvanceProgress | DrawBorder,
    }

    public enum CountdownIndicatorStyle
    {
        /// <summary>
        /// Members take implicit values in declaration order, so None is 3 and ShrinkingIris is 4;
        /// inserting a member before them would shift both.
        /// </summary>
        ClockMarker,
        GrowingDot,
        ShrinkingDot,
        None,
        ShrinkingIris
    }

    public enum HighlightAuditoryFeedbackType
    {
        DoNotPlaySound,
        PlaySound,
        SpeakDescription,
    }

    public enum MouseSelectionMethod
    {
        Click,
        Dwell,
        Hold,
        Switch
    }

    public enum MousePointerType
    {
        All,
        Mouse,
        TouchScreen,
        HeadPointer,
    }

    public enum SwitchAdapterType
    {
        None,
        Usb,
        Serial,
        Keyboard,
        Tellus,
        Mobi,
        Mouse,
        Jabbla,
        Sensory
    }

    public enum SwitchInputSwitchAction
    {
        /// <summary>
        /// Values are explicit and not contiguous: 1 and 6 to 11 are unused, and Select1 to Select8
        /// run from 12 to 19.
        /// </summary>
        None = 0,
        PrimarySwitch = 2,
        Accept = 3,
        Cancel = 4,
        Reverse = 5,
        Select1 = 12,
        Select2 = 13,
        Select3 = 14,
        Select4 = 15,
        Select5 = 16,
        Select6 = 17,
        Select7 = 18,
        Select8 = 19,
        ExecuteCommands = 20
    }

    public enum SwitchSelectionMethod
    {
        AutoScan,
        HoldToAdvance,
        TapToAdvance
    }

    public enum SwitchCellScanningOrder
    {
        SimpleScan,
        RowColumnScan,
        ColumnRowScan,
        Overscan
    }

}
