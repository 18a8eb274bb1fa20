using System;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
    /// <summary>The Grid Viewer that the program's window shows over the current grid set, with its menu.</summary>
    public class GridViewerViewModel : GridViewerViewModelBase
    {
        public GridViewerViewModel(GridWindowViewModelBase parent, GridSetViewModel gridSetViewModel, Func<GridViewer, IPlugInManager> createPlugInManager)
            : base(parent, gridSetViewModel, createPlugInManager)
        {
        }
    }
}
