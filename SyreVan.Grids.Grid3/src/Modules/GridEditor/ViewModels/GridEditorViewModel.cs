using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels
{
    /// <summary>
    /// The Grid Editor that the program's window opens over the current grid set, with its tabs and edit history.
    /// </summary>
    public class GridEditorViewModel : GridEditorViewModelBase
    {
        public GridEditorViewModel(GridSetViewModel gridSetViewModel, GridWindowViewModelBase parent)
            : base(gridSetViewModel, parent)
        {
        }
    }
}
