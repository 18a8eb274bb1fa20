/*
 * Concrete live cell parameter screen that adds no rows; its Parameters list stays empty, and it
 * only passes the grid editor to the base.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.CommandEditor.ViewModels.CellParameterViewModels
{
    public class NoParametersViewModelBase : LiveCellParametersViewModelBase
    {
        public NoParametersViewModelBase(GridEditorViewModelBase editor) : base(editor)
        {
        }
    }
}
