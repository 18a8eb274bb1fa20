namespace SyreVan.Symbols.SymbolLibraryService
{
    /// <summary>What came of asking for a symbol: whether it was found, and the licence of its library.</summary>
    public class SymbolResult
    {
        public SymbolRequestStatus RequestStatus { get; set; }

        public Licence Licence { get; set; }
    }
}
