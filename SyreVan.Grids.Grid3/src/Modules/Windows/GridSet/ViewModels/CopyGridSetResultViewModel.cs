/*
 * Wraps an existing grid set category result so it can be imported as a copy. The constructor
 * takes the caption, extension, description, language, symbol and background from the source.
 * Import opens the source grid set, creates a new user archive under NewFileName and saves the
 * customised copy into it, disposing both afterwards.
 */
namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    using GridExplorer.ViewModels;
    using GridSet.ViewModels;
    using System.IO;
    using Windows.Grid.ViewModels;

    public class CopyGridSetResultViewModel : GridSetResultViewModel
    {
        private readonly GridSetCategoryResultViewModel _gridSet;

        public GridSetItemViewModel GridSetItemViewModel
        {
            get { return _gridSet.GridSetItemViewModel; }
        }

        public CopyGridSetResultViewModel(GridSetCategoryResultViewModel gridSet)
            : base(gridSet.Caption, Path.GetExtension(gridSet.FullName), gridSet.Settings.Description, gridSet.Settings.Language, gridSet.ImageSymbol, background:gridSet.BackgroundColour)
        {
            _gridSet = gridSet;
        }

        public override void Import(System.Action<double> progressCallback, GridSetItemViewModel explorerPlaceholder)
        {
            using (var gridSet = _gridSet.OpenGridSet())
            using (var archive = GridApp.UserGridSets.CreateGridSet(NewFileName))
            {
                CustomiseAndSave(gridSet, progressCallback, archive);
            }
        }
    }
}
