/*
 * Selects which eye, left at 0 or right at 1.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Access.LiveCells;

public enum EyeVisiblityType
{
    [Translate("Left", "Live Cell Types")]
    Left,
    [Translate("Right", "Live Cell Types")]
    Right
}
