using System;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels
{
    /// <summary>
    /// The program's main window: it shows the Grid Explorer, the Grid Viewer or the Grid Editor over the current grid set.
    /// </summary>
    public class GridWindowViewModel : GridWindowViewModelBase
    {
        public GridWindowViewModel()
        {
            // Each user has navigation of their own: the window takes the new user's jumps.
            AddDisposableEventHandler<EventHandler<ValueChangedEventArgs<UserViewModel>>>(h => GridApp.UserChanged += h, h => GridApp.UserChanged -= h,
                (s, e) => { if (e.NewValue != null) RegisterNavigationCallbacks(); });
        }

        protected override GridViewerViewModelBase CreateGridViewerViewModel(GridSetViewModel gridSetViewModel, Func<GridViewer.GridViewer, IPlugInManager> createPlugInManager)
            => new GridViewerViewModel(this, gridSetViewModel, createPlugInManager);

        protected override GridExplorerViewModelBase CreateGridExplorerViewModel() => new GridExplorerViewModel(this);

        protected override GridEditorViewModelBase CreateGridEditorViewModel(GridSetViewModel gridSetViewModel) => new GridEditorViewModel(gridSetViewModel, this);
    }
}
