/*
 * Turns a GridImage into a symbol: an embedded file wins, then a library reference, then a file
 * reference, with null when there is no image or no defined reference.
 */
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Symbols;
using SyreVan.Symbols.Framework.PictureSymbols.Library;

namespace SyreVan.Grids.Grid3.Framework.Storage
{
    public static class GridImageResolver
    {
        public static ISymbol ResolveImage(GridImage image, bool forceLoadData = false)
        {
            if (image == null)
                return null;

            if (image.File != null)
            {
                FileData file = image.File;
                // forceLoadData reads the bytes now; otherwise the symbol gets a function that
                // opens the file's stream when called.
                return forceLoadData ? new DataSymbol(file.Data, file.FileName) : new DataSymbol(() => file.GetStream(), file.FileName);
            }

            SyreVan.Symbols.SymbolLibraryService.SymbolReference reference = new SyreVan.Symbols.SymbolLibraryService.SymbolReference(image.SymbolReference);

            if (!reference.IsDefined)
                return null;

            if (reference.IsLibraryReference)
            {
                // The reference is lower-cased, and a default skin tone is replaced by the current
                // user's setting.
                LibrarySymbol librarySymbol = new LibrarySymbol(image.SymbolReference.ToLower());
                if (librarySymbol.SkinTone == SkinTone.Default)
                    librarySymbol.SkinTone = GridApp.User.Settings.SymbolSettings.SkinTone;
                return librarySymbol;
            }
            return new FileSymbol(image.SymbolReference);
        }
    }
}
