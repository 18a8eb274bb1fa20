/*
 * Factory that turns a sidebar search result, the editor and the target cell into a
 * CreateActionCellAction edit action.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Sidebar;

public interface ICreateCellActionFactory
{
    CreateActionCellAction CreateAction(SearchResultViewModelBase result, GridEditorViewModelBase editor, CellViewModelBase cell);
}
