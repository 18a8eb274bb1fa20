/*
 * Converts between a grid image and the single picture string stored in XML. The string is either
 * a symbol reference, a file name resolved through a caller-supplied loader, or empty or
 * "[NOPICT]" for no image. Writing picks the string by the image's Source, with a caller-supplied
 * formatter for file names.
 */
using SyreVan.Grids.Storage.Common;

namespace SyreVan.Grids.Storage.Grid2.Grids.Serialization
{
    internal static class GridImageSerializer
    {
        public static GridImage Deserialize(string picture, Func<string, FileData> loadFileCallback)
        {
            var image = new GridImage();
            if (!string.IsNullOrEmpty(picture) && picture != "[NOPICT]")
            {
                // Only strings of nine or more characters that start with '[' count as symbol
                // references; a shorter bracketed string is passed to the file loader.
                if (picture.Length > 8 && picture[0] == '[')
                {
                    image.SymbolReference = picture;
                }
                else
                {
                    image.File = loadFileCallback(picture);
                }
            }

            return image;
        }

        public static string Serialize(GridImage value, Func<string, string> formatFileNameCallback)
        {
            if (value == null)
            {
                return null;
            }

            // Any source other than a symbol reference or a file gives null.
            return value.Source switch
            {
                GridImageSource.SymbolReference => value.SymbolReference,
                GridImageSource.File => formatFileNameCallback(value.File.FileName),
                _ => null,
            };
        }
    }
}
