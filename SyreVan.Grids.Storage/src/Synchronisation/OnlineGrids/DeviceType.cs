/*
 * Device kinds with fixed numbers from 0 to 5; None is 0.
 */
namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public enum DeviceType
    {
        None = 0,
        iPad = 1,
        iPhone = 2,
        iPod_Touch = 3,
        Metro = 4,
        Windows = 5
    }
}
