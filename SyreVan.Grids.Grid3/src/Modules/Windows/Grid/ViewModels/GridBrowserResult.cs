/*
 * Base search result for grid-browser entries, carrying the command definition it was given. The
 * container constructor uses the grid's name as the caption and loads the grid's stored thumbnail;
 * the caption-only constructor sets neither a model nor an image here.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Navigation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;

public abstract class GridBrowserResult : SearchResultViewModel<GridContainer>
{
    /// <summary>Initialises a new instance of the <see cref="GridBrowserResult"/> class.</summary>
    public GridBrowserResult(GridContainer grid, IGridNameCommandDefinition commandDefinition) 
        : base(grid.Name, GridThumbnailStorage.LoadThumbnail(grid), grid)
    {
        CommandDefinition = commandDefinition;
    }

    /// <summary>Initialises a new instance of the <see cref="GridBrowserResult"/> class.</summary>
    public GridBrowserResult(string caption, IGridNameCommandDefinition commandDefinition)
        : base(caption)
    {
        CommandDefinition = commandDefinition;
    }
    /// <summary>
    /// Can be null: NewGridBrowserWindowViewModel passes null, and GridBrowserCopyGridResult
    /// defaults to null.
    /// </summary>
    public IGridNameCommandDefinition CommandDefinition { get; }
}
