using System.Collections.Generic;

namespace SyreVan.Symbols.SymbolLibraryService
{
    /// <summary>The installed symbol libraries, by library id ("[WIDGIT]").</summary>
    public interface ISymbolLibraryService
    {
        IEnumerable<string> GetLibraryIds();

        /// <summary>The library with that id, or null when none is installed.</summary>
        SymbolLibrary GetLibrary(string libraryId);
    }
}
