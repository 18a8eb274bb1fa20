/*
 * Scan order for moving the highlight through cells, numbered 0 to 3 with translated labels.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public enum CellScanningOrder
{
    [Translate("Simple scan across rows then columns", "Cell Scanning Order")]
    SimpleScan,
    [Translate("Simple scan down columns then rows", "Cell Scanning Order")]
    SimpleScanColumnsFirst,
    [Translate("Row then Column scanning", "Cell Scanning Order")]
    RowColumnScan,
    [Translate("Column then Row scanning", "Cell Scanning Order")]
    ColumnRowScan,
    // Names the input code uses.
    Progression = SimpleScan,
    LeftToRight = SimpleScan,
    VerticalProgression = SimpleScanColumnsFirst,
    SingleCellOnly = SimpleScanColumnsFirst,
    RowsThenColumns = RowColumnScan,
    RowColumn = RowColumnScan,
    Horizontal = RowColumnScan,
    ColumnsThenRows = ColumnRowScan,
    ColumnRow = ColumnRowScan,
    Vertical = ColumnRowScan
}
