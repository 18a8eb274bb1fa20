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
    MoveMouse
}
