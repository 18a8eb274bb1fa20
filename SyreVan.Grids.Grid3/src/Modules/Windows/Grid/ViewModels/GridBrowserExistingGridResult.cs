/*
 * The result handed to the browser window when an existing grid is chosen; it groups under the
 * group name extracted from the grid container.
 */
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Navigation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;

public class GridBrowserExistingGridResult : GridBrowserResult
{
    public override string GroupName => Model.ExtractGroupName();

    /// <summary>Initialises a new instance of the <see cref="GridBrowserExistingGridResult"/> class.</summary>
    public GridBrowserExistingGridResult(GridContainer grid, IGridNameCommandDefinition commandDefinition) 
        : base(grid, commandDefinition)
    {
    }
}
