/*
 * Maps each selected editable cell of a grid to its selection type, or returns null when the grid
 * is null.
 */
using System.Collections.Generic;
using System.Linq;

using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    internal static class GridEditActionHelper
    {
        public static Dictionary<EditableCellViewModel, CellSelectionType> GetSelectedCells(IGridViewModel grid)
        {
            return grid?.Cells.OfType<EditableCellViewModel>().Where(c => c.IsSelected != CellSelectionType.None)
                .ToDictionary(c => c, c=> c.IsSelected);
        }
    }
}
