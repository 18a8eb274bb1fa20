/*
 * Supplies the extra New and Copy buttons shown with an existing-grid tab. Each command builds a
 * result object and moves the window to a NewGridDetailsTabViewModel page, registered with
 * AddDisposable so the page is disposed along with this view model. The constructor watches the
 * owner's selection so that Copy is enabled only while a grid thumbnail is selected.
 */
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;

public class ExistingGridTabButtonsViewModel : AdditionalButtonsViewModelBase<ExistingGridTabViewModel>
{
    readonly GridSetViewModel _gridSetViewModel;
    readonly Storage.Grid3.Grids.Grid _currentGrid;
    ICommand _newGridCommand;
    RelayCommand _copyGridCommand;

    public ExistingGridTabButtonsViewModel(ExistingGridTabViewModel owner, GridSetViewModel gridSetViewModel, Storage.Grid3.Grids.Grid currentGrid)
        : base(owner)
    {
        _gridSetViewModel = gridSetViewModel;
        _currentGrid = currentGrid;

        // Reading CopyGridCommand here creates the command if it does not exist yet. A selection
        // of any other result type, or no selection, disables Copy until a thumbnail is picked.
        this.AddPropertyChangedEventHandler<SearchResultViewModelBase>(() => Owner.SelectedItem, (sender, newValue) => { CopyGridCommand.IsEnabled = GetSelectedGrid() != null; });
    }

    /// <summary>Asks the window to go to the page for creating a new grid</summary>
    public ICommand NewGridCommand => _newGridCommand ??= new RelayCommand(NewGrid);

    void NewGrid()
    {
        // A blank grid is based on the storage grid set, which supplies its settings and cell
        // styles, and on the grid currently open.
        var result = new GridBrowserBlankGridResult(_gridSetViewModel.StorageGridSet, _currentGrid, Owner.CommandDefinition);
        GoToPage(
            AddDisposable(new NewGridDetailsTabViewModel(Owner.Window, GridDetailsType.New, result,
                                                         _gridSetViewModel)));
    }

    /// <summary>Asks the window to go to the page for copying a grid</summary>
    public RelayCommand CopyGridCommand => _copyGridCommand ??= new RelayCommand(CopyGrid);

    void CopyGrid()
    {
        // This line depends on the selection being a grid thumbnail, which the handler set up in
        // the constructor tracks through the command's enabled state.
        var result = new GridBrowserCopyGridResult(GetSelectedGrid().Model, Owner.CommandDefinition);
        GoToPage(
            AddDisposable(new NewGridDetailsTabViewModel(Owner.Window, GridDetailsType.Copy, result,
                                                         _gridSetViewModel)));
    }

    /// <summary>
    /// The "as" cast gives null for non-thumbnail results, such as command entries.
    /// </summary>
    GridThumbnailViewModel GetSelectedGrid() { return Owner.SelectedItem as GridThumbnailViewModel; }
}
