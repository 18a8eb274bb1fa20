/*
 * Eye gaze monitor cell look; Automatic at 2 has no translated label.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Access.LiveCells;

public enum EyeGazeMonitorAppearance
{
    [Translate("Cell style", "Live Cell Types")]
    CellStyle,
    [Translate("Positioning guide", "Live Cell Types")]
    PositioningGuide,
    Automatic = 2
}
