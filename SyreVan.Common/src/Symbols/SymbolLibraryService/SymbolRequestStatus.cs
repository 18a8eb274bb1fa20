namespace SyreVan.Symbols.SymbolLibraryService
{
    public enum SymbolRequestStatus
    {
        Available,

        /// <summary>The symbol is not in its library.</summary>
        Missing,

        /// <summary>The symbol's library is not installed.</summary>
        MissingParent,
    }
}
