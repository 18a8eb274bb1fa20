/*
 * Base for results that end in creating a grid. It holds the name the user enters (NewName,
 * through IRenameResult) and a Fabricator that subclasses set to add the grid to a given
 * collection. It either wraps an existing grid container or starts from a caption alone.
 */
using System;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using IRenameResult = SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels.IRenameResult;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;

public abstract class GridBrowserNewGridResult : GridBrowserResult, IRenameResult
{
    public string NewName { get; set; }
    /// <summary>
    /// Stays null until a subclass constructor assigns it.
    /// </summary>
    public Action<GridViewModelCollection> Fabricator { get; protected set; }

    /// <summary>Initialises a new instance of the <see cref="GridBrowserNewGridResult"/> class.</summary>
    public GridBrowserNewGridResult(GridContainer grid, IGridNameCommandDefinition commandDefinition) 
        : base(grid, commandDefinition)
    {
    }

    /// <summary>Initialises a new instance of the <see cref="GridBrowserNewGridResult"/> class.</summary>
    public GridBrowserNewGridResult(string caption, IGridNameCommandDefinition commandDefinition) 
        : base(caption, commandDefinition)
    {
    }
}
