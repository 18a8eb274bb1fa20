namespace SyreVan.Grids.Grid3.Framework.UI.Commands;

public interface IPropertyWatchTail : IPropertyWatch
{
    /// <summary>
    /// Parent watch chain
    /// </summary>
    PropertyWatchChain Parent { get; set; }

    /// <summary>
    /// Creates a duplicate tail that watches the exact same chain of property I.Ds
    /// </summary>
    IPropertyWatchTail Clone();
}
