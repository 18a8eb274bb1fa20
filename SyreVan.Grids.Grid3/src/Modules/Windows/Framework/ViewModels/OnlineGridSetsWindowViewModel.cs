using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.SharedGridSets.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
    /// <summary>The user's grid sets on Online Grids: those shared so that anyone can use them.</summary>
    public class OnlineGridSetsWindowViewModel : OnlineGridSetsWindowViewModelBase
    {
        public OnlineGridSetsWindowViewModel(GridExplorerViewModelBase explorer)
        {
            Tabs.Items.Add(AddDisposable(new SharedGridSetsTabViewModel(explorer, this)));
            BrowserTabHistory.SetSelectedTab(this);
        }
    }
}
