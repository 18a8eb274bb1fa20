namespace SyreVan.Symbols.SymbolLibraryService
{
    /// <summary>Symbol libraries whose pictures the renderer treats in their own way.</summary>
    public enum KnownPictureLibraries
    {
        Other = 0,
        SaTechnology,
        WidgitOnline,
    }
}
