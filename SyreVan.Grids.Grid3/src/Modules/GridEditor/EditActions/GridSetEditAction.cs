/*
 * Grid-set-level edit action that reports no grid thumbnails to refresh.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public abstract class GridSetEditAction : GridEditAction
    {
        public override IEnumerable<string> InvalidatedThumbnails => Enumerable.Empty<string>();
    }
}
