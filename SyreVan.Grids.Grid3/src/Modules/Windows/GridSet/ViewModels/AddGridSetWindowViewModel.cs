using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    /// <summary>The grid set browser: grid sets to add from Online Grids, from a file, or as a copy of one the user has.</summary>
    public class AddGridSetWindowViewModel : AddGridSetWindowViewModelBase
    {
        public AddGridSetWindowViewModel(GridExplorerViewModelBase explorer)
            : base(explorer)
        {
            Tabs.Items.Add(AddDisposable(new AddGridSetTabViewModel(this, AddDisposable(new LanguageViewModel()))));
            Tabs.Items.Add(AddDisposable(new BrowseGridSetTabViewModelBase(this)));
            Tabs.Items.Add(AddDisposable(new CopyGridSetTabViewModel(this, explorer)));
            BrowserTabHistory.SetSelectedTab(this);
        }
    }
}
