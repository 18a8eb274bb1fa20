/*
 * Names known content categories from 0 to 14. The later names alias earlier ones, and Mac is
 * fixed at 15, the next free number after Characters.
 */
namespace SyreVan.Grids.Storage.Synchronisation.OnlineGrids
{
    public enum OnlineGridsKnownCategory
    {
        None,
        PcsSymbols,
        WidgitSymbols,
        BlissSymbols,
        Symbolstix,
        SnapsPhotos,
        MakatonSymbols,
        MakatonSigns,
        ComputerControl,
        Protected,
        Metacom,
        Grid2,
        Grid3,
        NotProtected,
        Characters, Private = Protected,
        LicensedGrids = Protected, UnlicencedGrids = NotProtected, Unknown = None, Mac = 15
    }
}
