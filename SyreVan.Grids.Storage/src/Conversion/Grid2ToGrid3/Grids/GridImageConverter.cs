/*
 * Converts a grid image between the two formats. Going forward, the file data is converted and the
 * symbol reference is checked. A "[MYPICT]" library reference is replaced by the image bytes of
 * the matching My Pictures entry. Any other library reference is remapped through the first legacy
 * index that contains it. Any resulting file is passed through the image source service's
 * LimitBitmapSize with 500 before it is stored. ConvertBack copies the file, with an optional name
 * prefix, and the reference unchanged.
 */
using System;
using System.Linq;
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common;
using SyreVan.Grids.Storage.Grid2.Grids;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Services;
using SyreVan.Symbols.SymbolLibraryService;
using SyreVan.Symbols;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids
{
    /// <summary>
    /// Converter from Grid2 format grid images to Grid 3 format grid images.
    /// </summary>
    public static class GridImageConverter
    {
        /// <summary>
        /// Converts a Grid2 format grid image to a Grid3 format grid image.
        /// </summary>
        public static Grid3.Grids.GridImage Convert(Grid2.Grids.GridImage g2GridImage, GridConverterContext context)
        {
            // A null Grid2 image gives an empty Grid3 image, whereas ConvertBack returns null for
            // null.
            if (g2GridImage == null)
                return new Grid3.Grids.GridImage();

            var file = FileDataConverter.Convert(g2GridImage.File);
            string symbolReference = g2GridImage.SymbolReference;

            // Convert the symbol reference.
            var symbolReferenceObj = new SymbolReference(symbolReference);
            if (symbolReferenceObj.IsLibraryReference)
            {
                if (symbolReferenceObj.LibraryId.Equals("[MYPICT]", StringComparison.OrdinalIgnoreCase))
                {
                    // An entry matches when its text followed by its picture reference equals the
                    // symbol id, ignoring case. The loop has no break, so the last match wins. A
                    // match clears the reference and stores the picture as file data.
                    foreach (var item in context.MyPictures)
                    {
                        var dataSymbol = item.Symbol as DataSymbol;
                        if (dataSymbol != null && string.Equals(item.Text + dataSymbol.PictureReference, symbolReferenceObj.SymbolId, StringComparison.OrdinalIgnoreCase))
                        {
                            symbolReference = null;
                            file = SyreVan.Grids.Storage.Common.FileData.FromBytes(dataSymbol.PictureReference, dataSymbol.ImageData);
                        }
                    }
                }
                else
                {
                    // The lookup key is the full reference string, not just the symbol id. The
                    // first index containing it supplies its first value.
                    foreach (var index in context.LegacySymbols)
                    {
                        if (index.ContainsKey(symbolReference))
                        {
                            symbolReference = index.Values(symbolReference).First();
                            break;
                        }
                    }
                }
            }
            // The size limit applies both to the Grid2 file and to a file taken from My Pictures.
            if (file != null)
                file = SyreVan.Grids.Storage.Common.FileData.FromBytes(file.FileName, ServiceProvider.CreateService<IImageSourceService>().LimitBitmapSize(file.Data, 500, true));

            return new Grid3.Grids.GridImage
            {
                File = file,
                SymbolReference = symbolReference
            };
        }

        /// <summary>
        /// Converts a Grid3 format grid image back to a Grid2 format grid image.
        /// </summary>
        public static Grid2.Grids.GridImage ConvertBack(Grid3.Grids.GridImage g3GridImage, string fileNamePrefix = null)
        {
            if (g3GridImage == null)
                return null;

            return new Grid2.Grids.GridImage
            {
                File = FileDataConverter.ConvertBack(g3GridImage.File, fileNamePrefix),
                SymbolReference = g3GridImage.SymbolReference
            };
        }
    }
}
