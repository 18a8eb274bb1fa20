/*
 * Two-way scan order choice with labels matching CellScanningOrder's row and column options.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public enum iosCellScanningOrder
{
    [Translate("Row then Column scanning", "Cell Scanning Order")]
    RowColumnScan,
    [Translate("Column then Row scanning", "Cell Scanning Order")]
    ColumnRowScan
}
