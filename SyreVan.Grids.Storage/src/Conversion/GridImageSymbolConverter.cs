/*
 * Maps a stored grid image to a symbol and back. Convert prefers the attached file's symbol, then
 * a library symbol built from a non-empty symbol reference, and otherwise returns null, also for a
 * null image; ConvertBack fills a new image through SetFromSymbol.
 */
using System;

using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Symbols;

namespace SyreVan.Grids.Storage.Conversion
{
    public static class GridImageSymbolConverter
    {
        public static ISymbol Convert(GridImage g3GridImage)
        {
            // Inversion of control, where appropriate
            // Would be nice if grid vars didn't have symbol data
            if (g3GridImage == null)
                return null;

            if (g3GridImage.File != null)
                return g3GridImage.File.GetSymbol();

            if (!string.IsNullOrEmpty(g3GridImage.SymbolReference))
                return new LibrarySymbol(g3GridImage.SymbolReference);

            return null;
        }

        public static GridImage ConvertBack(ISymbol symbol)
        {
            var img = new GridImage();
            img.SetFromSymbol(symbol);

            return img;
        }
    }
}
