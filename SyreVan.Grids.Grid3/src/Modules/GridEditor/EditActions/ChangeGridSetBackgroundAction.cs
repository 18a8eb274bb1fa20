/*
 * Applies one background to all grids of a grid set by grouping one ChangeGridBackgroundAction for
 * each grid read from the set. It also reports the names of the grids enumerated in save mode as
 * the thumbnails to invalidate.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class ChangeGridSetBackgroundAction : GridEditActionGroup
    {
        public ChangeGridSetBackgroundAction(GridSetViewModel gridSet, GridBackground gridBackground)
            : base(gridSet.Grids.GetEnumerable(AccessMode.Read).Select(grid => new ChangeGridBackgroundAction(grid, gridBackground)))
        {
            // ToList copies the names at construction, so grids renamed later keep their old names
            // in this list.
            InvalidatedThumbnails =  gridSet.Grids.GetEnumerable(AccessMode.Save).Select(grid => grid.Name).ToList();
        }

        public override IEnumerable<string> InvalidatedThumbnails { get; } 
    }
}
