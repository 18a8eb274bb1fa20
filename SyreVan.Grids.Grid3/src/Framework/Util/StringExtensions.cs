/*
 * String helpers that trim to a length with an ellipsis, measure edit distance, search for a
 * substring with a chosen comparison, and test whether one path lies inside another.
 */
using System;
using SyreVan.Grids.Grid3.Modules.Modeling;

namespace SyreVan.Grids.Grid3.Framework.Util
{
    public static class StringExtensions
    {
        public static string Truncate( this string value, int length )
        {
            string result = value.Trim();
            if( result.Length > length )
            {
                // The cut text is trimmed again before the dots are added, so the result can be up
                // to length + 3 characters long. For "hello world" with length 6, the cut is
                // "hello ", which becomes "hello...".
                result = result.Substring( 0, length ).Trim() + "...";
            }

            return result;
        }

        public static int LevenshteinDistance( this string a, string b )
        {
            if( string.IsNullOrEmpty( a ) || string.IsNullOrEmpty( b ) )
            {
                // If either string is null or empty, the distance is the other string's length,
                // with null counted as empty.
                return string.IsNullOrEmpty( a ) ? ( b ?? string.Empty ).Length : a.Length;
            }

            int lengthA = a.Length;
            int lengthB = b.Length;
            var distances = new int[lengthA + 1, lengthB + 1];

            int i = 0;
            while (i <= lengthA)
            {
                distances[i, 0] = i++;
            }

            int j = 0;
            while (j <= lengthB)
            {
                distances[0, j] = j++;
            }

            for( int i1 = 1; i1 <= lengthA; i1++ )
            {
                for( int j1 = 1; j1 <= lengthB; j1++ )
                {
                    int cost = b[ j1 - 1 ] == a[ i1 - 1 ] ? 0 : 1;

                    int d1 = distances[ i1 - 1, j1 ] + 1;
                    int d2 = distances[ i1, j1 - 1 ] + 1;
                    int d3 = distances[ i1 - 1, j1 - 1 ] + cost;

                    // Each cell takes the cheapest of a deletion, an insertion or a substitution,
                    // and a substitution is free when the characters match. For "cat" and "cut"
                    // the table ends at 1.
                    distances[ i1, j1 ] = Math.Min( Math.Min( d1, d2 ), d3 );
                }
            }

            return distances[ lengthA, lengthB ];
        }

        public static bool Contains(this string str, string substring,
            StringComparison comp)
        {
            if (substring == null)
                throw new ArgumentNullException("substring cannot be null");

            return str.IndexOf(substring, comp) >= 0;
        }

        public static bool ContainsDirectory(this string parentDirectory, string childDirectory)
        {
            Uri parentUri = new Uri(parentDirectory);
            Uri childUri = new Uri(childDirectory);
            // A directory does not count as containing itself. Both arguments go through the Uri
            // constructor, which throws on a relative path.
            return !parentUri.Equals(childUri) && parentUri.IsBaseOf(childUri);
        }
    }
}
