/*
 * Copies file data between the Grid 2 and Grid 3 forms. A null input gives a null output. Convert
 * passes the file extension to FileData.FromBytes. ConvertBack passes either the stored full file
 * name or a given prefix with the extension appended. It also parses numbers in US English format.
 */
using System;
using System.Globalization;
using SyreVan.Grids.Storage.Common;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common
{
    public static class FileDataConverter
    {
        public static FileData Convert(FileData g2FileData)
        {
            if (g2FileData == null)
            {
                return null;
            }

            return FileData.FromBytes(g2FileData.FileExtension, g2FileData.Data, false);
        }

        public static FileData ConvertBack(FileData g3FileData, string fileNamePrefix = null)
        {
            if (g3FileData == null)
            {
                return null;
            }

            if (fileNamePrefix == null)
            {
                fileNamePrefix = g3FileData.FileName; // full file name including extension
            }
            else
            {
                // The extension is appended directly, with no separator added here.
                fileNamePrefix += g3FileData.FileExtension;
            }

            return FileData.FromBytes(fileNamePrefix, g3FileData.Data, false);
        }

        /// <summary>
        /// Only a decimal point is allowed: "1.5" parses, but "-1.5", "1,000" and " 1.5" fail
        /// because sign, thousands separator and whitespace are not allowed.
        /// </summary>
        public static bool TryParseEnglishDouble(string value, out double result)
        {
            var englishCulture = new CultureInfo("en-US");

            return Double.TryParse(value, NumberStyles.AllowDecimalPoint, englishCulture.NumberFormat, out result);
        }
    }
}
