/*
 * Parses timestamp strings in exactly two fixed layouts, with or without milliseconds. Empty input
 * and anything else give null.
 */
using System;
using System.Globalization;

namespace SyreVan.Grids.Grid3.Framework.Util
{
    public static class RFC3339DateTimeParser
    {
        private static readonly string[] _validFormats =
        [
            "yyyy-MM-dd'T'HH:mm:ssZ",
            "yyyy-MM-dd'T'HH:mm:ss.fffZ"
        ];

        public static DateTimeOffset? ParseString( string rawDateTime )
        {
            if( string.IsNullOrEmpty( rawDateTime ) )
                return null;

            // Input must match a layout exactly, so any other offset or fraction length fails, is
            // logged as an error and gives null.
            if( DateTimeOffset.TryParseExact( rawDateTime, _validFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTimeOffset dateTime ) )
                return dateTime;

            Logger.Instance.Error( "Failed to parse \"" + rawDateTime + "\" as a date" );
            return null;
        }
    }
}
