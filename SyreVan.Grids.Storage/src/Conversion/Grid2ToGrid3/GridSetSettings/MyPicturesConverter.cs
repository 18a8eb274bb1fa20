/*
 * Turns a Grid 2 My Pictures document into Grid 3 text-and-symbol pairs, one for each entry,
 * keeping the entry key as the text.
 */
using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids;
using SyreVan.Grids.Storage.Grid2.Grids;
using SyreVan.Grids.Storage.Grid2.MyPictureSearch;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;
using System.Linq;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.GridSetSettings
{
    public static class MyPicturesConverter
    {
        public static TextAndSymbol[] Convert(MyPictureSearchDocument grid2MyPictures, GridConverterContext context)
        {
            // The output order follows the enumeration order of the MyPictures collection.
            return grid2MyPictures.MyPictures.Select(mp => new TextAndSymbol(mp.Key, ConvertGrid2Image(mp.Value, context))).ToArray();
        }

        private static ISymbol ConvertGrid2Image(GridImage image, GridConverterContext context)
        {
            // This takes two steps: the Grid 2 image first becomes a Grid 3 GridImage using the
            // shared converter context, then that image becomes a symbol.
            return GridImageSymbolConverter.Convert(GridImageConverter.Convert(image, context));
        }
    }
}
