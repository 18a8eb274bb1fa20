/*
 * Picks which cells scanning visits; both aliases map to ScanCellsWithCommands, value 0.
 */
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public enum CellFilterType
{
    ScanCellsWithCommands,
    ScanAllCells,
    // Names the input code uses.
    ScannableOnly = ScanCellsWithCommands,
    AccessOnlyPopulatedCells = ScanCellsWithCommands
}
