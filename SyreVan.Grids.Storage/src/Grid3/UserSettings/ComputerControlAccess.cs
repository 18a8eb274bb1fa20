/*
 * How the pointer is driven for computer control, from None at 0 to Default at 8.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public enum ComputerControlAccess
{
    [Translate("No pointer control", "Pointer Settings")]
    None,
    [Translate("Move pointer, no click", "Pointer Settings")]
    MouseMove,
    [Translate("Dwell to move and click", "Pointer Settings")]
    Dwell,
    [Translate("Move pointer, switch to click", "Pointer Settings")]
    Switch,
    [Translate("Move pointer, blink to click", "Pointer Settings")]
    Blink,
    [Translate("Zoom to move and click", "Pointer Settings")]
    DesktopZoom,
    [Translate("Manufacturer's control", "Pointer Settings")]
    Manufacturer,
    [Translate("Move pointer, dwell to click", "Pointer Settings")]
    MouseMoveWithClicks,
    [Translate("User's default", "Pointer Settings")]
    Default,
    // Names the input code uses.
    MoveMouse = MouseMove,
    DwellToClick = Dwell,
    PerformDwell = Switch,
    OffScreen = Blink,
    ZoomToClick = DesktopZoom,
    Tobii = Manufacturer,
    TobiiWithDwell = MouseMoveWithClicks,
    /// <summary>
    /// Toggle is given 9, one past Default, so it is the only member on this line with its own
    /// value.
    /// </summary>
    Direct = MouseMove, Off = None, Toggle = 9
}
