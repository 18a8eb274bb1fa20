/*
 * A browser window that opens straight on the new-grid details page for a blank grid. The grid is
 * built from the given grid set and current grid, with no command definition. The single tab is
 * registered with AddDisposable, so it is disposed with the window.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels.Tabs;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;
public class NewGridBrowserWindowViewModel : BrowserWindowViewModelBase
{
    public override string WindowTitle => StringTranslator.T("New Grid", "Grid Browser Window");
    /// <summary>Initialises a new instance of the <see cref="NewGridBrowserWindowViewModel"/> class.</summary>
    public NewGridBrowserWindowViewModel(GridSetViewModel gridSetViewModel, Storage.Grid3.Grids.Grid currentGrid, BackstageTabViewModel backstageTabViewModel = null)
    {
        var blankResult = new GridBrowserBlankGridResult(gridSetViewModel.StorageGridSet, currentGrid, null);
        Tabs.Items.Add(AddDisposable(
                           new NewGridDetailsTabViewModel(this, GridDetailsType.New, blankResult,
                                                          gridSetViewModel, backstageTabViewModel)));
        // Runs after the tab is added, so the tab history has a tab to select.
        BrowserTabHistory.SetSelectedTab(this);
    }
}
