/*
 * Role a cell plays within the editor's current selection.
 */
namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;

public enum CellSelectionType
{
	None,
	Origin,
	Focus,
	Intermediate
}
