/*
 * Search result that carries a grid set style being renamed or created, titled with its display
 * name, plus the new name the user enters.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.Style.ViewModels
{
    public class RenameStyleResult : SearchResultViewModel<GridSetStyleViewModel>, IRenameResult
    {
        public string NewName { get; set; }

        public RenameStyleResult(
            GridSetStyleViewModel model)
            : base(model.DisplayName, null, model)
        {
        }
    }
}
