namespace SyreVan.Symbols
{
    /// <summary>How symbols are looked up for the current user: whether symbols marked as censored are left out.</summary>
    public static class SymbolResolver
    {
        public static bool CensorSymbols { get; set; }
    }
}
