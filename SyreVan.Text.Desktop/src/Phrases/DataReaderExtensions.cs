/*
 * Returns a string column from a data reader, or null instead of throwing when the column holds
 * DBNull.
 */
using System.Data;

namespace SyreVan.Text.Phrases
{
    public static class DataReaderExtensions
    {
        public static string GetStringOrDefault(this IDataReader reader, int ordinal)
        {
            if (!reader.IsDBNull(ordinal))
                return reader.GetString(ordinal);
            else
                return null;
        }
    }
}
