/*
 * Anything exposing a cell background shape together with its background colour.
 */
using SyreVan.Common;
using SyreVan.Grids.Storage.Grid3.Styles;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;

public interface IHasCellBackgroundShape
{
	CellBackgroundShape Shape { get; }
	Color BackgroundColor { get; }
}
