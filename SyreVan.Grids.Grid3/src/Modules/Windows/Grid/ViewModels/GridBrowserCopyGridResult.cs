/*
 * A new-grid result for copying an existing grid: its Fabricator copies the grid named by Caption
 * into the target collection under NewName.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Navigation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;

public class GridBrowserCopyGridResult : GridBrowserNewGridResult
{
    /// <summary>Initialises a new instance of the <see cref="GridBrowserCopyGridResult"/> class.</summary>
    public GridBrowserCopyGridResult(GridContainer grid, IGridNameCommandDefinition commandDefinition = null) 
        : base(grid, commandDefinition)
    {
        // Caption and NewName are read only when Fabricator runs.
        Fabricator = grids => grids.Copy(Caption, NewName);
    }
}
