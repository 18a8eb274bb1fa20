/*
 * How a cell on screen gets selected, numbered 0 to 7 with translated labels, plus many aliases.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public enum ScreenSelectionMethod
{
    [Translate("Activate on release", "Access Settings")]
    ClickHighlightedCell,
    [Translate("Activate on touch", "Access Settings")]
    ClickFirstCellTouched,
    [Translate("Dwell", "Access Settings")]
    Dwell,
    [Translate("Hold button down", "Access Settings")]
    Hold,
    [Translate("Switch press", "Access Settings")]
    Switch,
    [Translate("Blink", "Access Settings")]
    Blink,
    [Translate("Desktop Zoom", "Access Settings")]
    DesktopZoom,
    [Translate("Move mouse", "Access Settings")]
    MoveMouse,
    // Names the input code uses.
    Click = ClickHighlightedCell,
    TouchPadTap = ClickHighlightedCell,
    AutomaticTapping = ClickFirstCellTouched,
    TouchScreenTap = ClickFirstCellTouched,
    WorkspaceTouchClick = ClickFirstCellTouched,
    WorkspaceTouchClickWithDevice = ClickFirstCellTouched,
    GazeTracker = Dwell,
    HoldToSelect = Hold,
    TouchPadHold = Hold,
    LeftMouseClick = Switch,
    RawSwitch = Switch,
    MouseRightClick = Switch,
    RightMouseClick = Blink,
    RawMouseButtons = Blink,
    MouseDrag = Blink,
    Finger = DesktopZoom,
    TouchScreenHold = DesktopZoom,
    None = MoveMouse,
    MouseMove = MoveMouse,
    MouseNormalClick = MoveMouse,
    /// <summary>
    /// AcceptOrCancel has no initializer, so it takes one more than MouseNormalClick, which equals
    /// MoveMouse at 7, giving 8.
    /// </summary>
    AcceptOrCancel
}
