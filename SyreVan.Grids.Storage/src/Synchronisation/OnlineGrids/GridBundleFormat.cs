/*
 * Lists grid bundle formats, with V3 as an alias of Grid3, and declares an entity interface
 * holding a name and an order.
 */
namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public enum GridBundleFormat
    {
        Grid2,
        Grid3,
        Json, V3 = Grid3
    }

    public interface IOnlineGridsEntity
    {
        string Name { get; set; }
        int NewUserExplorerOrder { get; set; }
    }
}
