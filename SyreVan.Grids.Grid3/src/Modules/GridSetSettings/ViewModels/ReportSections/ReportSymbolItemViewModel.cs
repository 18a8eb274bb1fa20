/*
 * Wraps a symbol for the report and gives it a clipboard text: either a fixed label for an
 * embedded image, or the library name followed by the symbol id.
 */
using SyreVan.Grids.Storage.Common;
using SyreVan.Symbols;
using SyreVan.Symbols.SymbolLibraryService;
using SyreVan.Translation;
using SyreVan.Grids.Grid3.Modules.Windows.Picture.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridSetSettings.ViewModels.ReportSections
{
    public class ReportSymbolItemViewModel
    {
        private readonly ISymbol _symbol;

        public ISymbol Symbol { get { return _symbol; } }

        public ReportSymbolItemViewModel( ISymbol symbol )
        {
            _symbol = symbol;
        }

        public override string ToString()
        {
            // Embedded image data has no library reference to parse, so it gets a fixed translated
            // label.
            if( _symbol is DataSymbol )
                return StringTranslator.T( "Embedded image", "Grid Set Report" );
            // The picture reference is split into a library id and a symbol id. The library id is
            // mapped to a display name by the symbols section, and the symbol id is lower-cased.
            var symbolRef = new SymbolReference( _symbol.PictureReference );
            return SymbolsSectionViewModel.GetSymbolLibraryName( symbolRef.LibraryId ) + " - " + symbolRef.SymbolId.ToLower();
        }
    }
}
