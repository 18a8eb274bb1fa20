/*
 * Window for copying grids from a different grid set, holding a single tab that lists the other
 * grid sets. The tab is registered for disposal with the window and is then made the selected tab
 * in the tab history.
 */
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels
{
    public class OtherGridSetGridsBrowserWindowViewModel : BrowserWindowViewModelBase
    {
        public override string WindowTitle
        {
            get { return StringTranslator.T("Copy Grid From Other Grid Set", "Grid Browser Window"); }
        }

        public OtherGridSetGridsBrowserWindowViewModel()
        {
            Tabs.Items.Add(AddDisposable(new OtherGridSetsTabViewModel(this)));

            BrowserTabHistory.SetSelectedTab(this);
        }
    }
}
