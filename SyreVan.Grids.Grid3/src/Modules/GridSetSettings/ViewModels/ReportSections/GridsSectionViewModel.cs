/*
 * Adds one expandable report item for each distinct grid size (row count by column count), listing
 * the names of the grids that have that size.
 */
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridSetSettings.ViewModels.ReportSections
{
    public class GridsSectionViewModel : ReportSectionViewModel
    {
        public GridsSectionViewModel() : base( StringTranslator.T( "Grid sizes", "Grid Set Report" ) ) {}

        protected override void DoAnalysis(GridSetViewModel gridSet)
        {
            // The anonymous key compares by value, so grids with equal row and column counts share
            // a group. Groups are sorted by how many grids they hold, smallest first. For example,
            // with three 4×5 grids and one 2×2 grid, the 2×2 line is listed first.
            foreach ( var sizeGroup in gridSet.StorageGridSet.Grids.GroupBy( g => new { Rows = g.Grid.RowDefinitions.Count, Columns = g.Grid.ColumnDefinitions.Count } ).OrderBy( k => k.Count() ) )
            {
                // A group of one gets its own singular sentence, which has no count placeholder.
                var text = sizeGroup.Count() == 1
                    ? string.Format( StringTranslator.T( "1 grid with {0} rows and {1} columns", "Grid Set Report" ), sizeGroup.Key.Rows, sizeGroup.Key.Columns )
                    : string.Format( StringTranslator.T( "{0} grids with {1} rows and {2} columns", "Grid Set Report" ), sizeGroup.Count(), sizeGroup.Key.Rows, sizeGroup.Key.Columns );

                AddGridList( text, sizeGroup.Select(x => x.Name ) );
            }
        }
    }
}
