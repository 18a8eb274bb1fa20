/*
 * Button that closes the explorer's active folder when activated, after collapsing its countdown
 * indicator. Items dropped on it go to the page the explorer currently shows. Its name is fixed
 * translated text, and assignments to it are ignored.
 */
using System.Threading.Tasks;
using SyreVan.Grids.Input;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels
{
    public class CloseFolderButtonViewModel : PageNavigationButtonViewModel
    {
        public CloseFolderButtonViewModel(GridExplorerViewModelBase explorerGridArea, ISymbol symbol, GridCoordinates gridCoords)
            : base(explorerGridArea, symbol, gridCoords)
        {
        }

        /// <summary>
        /// Drops target whichever page is current in the explorer's page collection.
        /// </summary>
        public override FolderPageViewModel GetDropPage(GridExplorerItemTargetViewModel item)
        {
            return ExplorerGridArea.Pages.CurrentPage;
        }

        public override async Task OnActivated()
        {
            ProgressStyle = CountdownIndicatorStyle.Collapse;

            await ExplorerGridArea.Pages.SetActiveFolder(null);
        }

        public override string Name
        {
            get
            {
                return StringTranslator.T("Close folder", "Grid Explorer");
            }
            set
            {
                ;
            }
        }
    }
}
