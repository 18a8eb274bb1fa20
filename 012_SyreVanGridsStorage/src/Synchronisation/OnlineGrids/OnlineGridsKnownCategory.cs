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
    }
}
