/*
 * Base for the grid set browser window. It sets the translated window title and keeps the explorer
 * view model passed to its constructor.
 */
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    public abstract class AddGridSetWindowViewModelBase : BrowserWindowViewModelBase
    {
        public override string WindowTitle => StringTranslator.T("Grid Set Browser", "Add Grid Set Window");

        public GridExplorerViewModelBase Explorer { get; }

        protected AddGridSetWindowViewModelBase(GridExplorerViewModelBase explorer)
        {
            Explorer = explorer;
        }
    }
}
