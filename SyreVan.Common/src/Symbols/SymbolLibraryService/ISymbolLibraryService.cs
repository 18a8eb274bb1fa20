using System.Collections.Generic;
using SyreVan.Drawing;

namespace SyreVan.Symbols.SymbolLibraryService
{
    /// <summary>The installed symbol libraries, by library id ("[WIDGIT]").</summary>
    public interface ISymbolLibraryService
    {
        IEnumerable<string> GetLibraryIds();

        /// <summary>The library with that id, or null when none is installed.</summary>
        SymbolLibrary GetLibrary(string libraryId);

        /// <summary>Whether the referenced symbol can be shown, and the licence of its library.</summary>
        SymbolResult GetSymbol(SymbolReference reference, PlatformFlowDirection flowDirection, bool statusOnly);
    }
}
