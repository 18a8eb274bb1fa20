/*
 * State an editor action carries: its target grid, the selected cells with their selection roles,
 * the thumbnails it invalidates, and a zoom flag.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;

public interface IGridEditAction
{
    Dictionary<EditableCellViewModel, CellSelectionType> SelectedCells { get; }
    IEnumerable<string> InvalidatedThumbnails { get; }
    IGridViewModel Target { get; }
    bool ZoomedIn { get; set; }
}
