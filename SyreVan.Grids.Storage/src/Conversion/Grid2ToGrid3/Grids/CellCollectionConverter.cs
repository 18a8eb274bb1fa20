/*
 * Converts a cell collection between its Grid 2 and Grid 3 forms by passing each cell to
 * CellConverter. Going to Grid 3, cells hidden under another cell's magnified area are dropped
 * first. Going back, the Grid 2 cells are sorted into reading order.
 */
using SyreVan.Common;
using SyreVan.Grids.Storage.Grid2.PredictText;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.Styles;
using System.Linq;
using G2 = SyreVan.Grids.Storage.Grid2.Grids;
using G3 = SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids
{
	public static class CellCollectionConverter
	{
		public static G3.CellCollection Convert(CellConverterContext context, G2.CellCollection g2Cells)
		{
			// Drop cells that lie under the magnified area of another cell.
			var visibleCells = g2Cells.Where(cell => !g2Cells.Except(new[] { cell })
				.Any(c => cell.X >= c.X && cell.X <= c.X + c.MagnifyX - 1 && cell.Y >= c.Y && cell.Y <= c.Y + c.MagnifyY - 1));
			return new G3.CellCollection(visibleCells.Select(c => CellConverter.Convert(c, context)));
		}

		public static G2.CellCollection ConvertBack(CoordinateConverter coordinateConverter, G3.CellCollection g3Cells, GridSetStyleCollection g3Styles, ThemeInfo g3Theme, Color g3Background)
		{
			// Cells are ordered by Y and then by X, so the Grid 2 collection reads row by row and
			// left to right within a row.
			return new G2.CellCollection(g3Cells.Select(x => CellConverter.ConvertBack(coordinateConverter, x, g3Styles, g3Theme, g3Background))
				.OrderBy(c => c.Y).ThenBy(c => c.X));
		}
	}
}
