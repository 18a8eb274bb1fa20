using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using SyreVan.IO;

namespace SyreVan.Symbols.Indexing
{
    /// <summary>
    /// Reads an index file (.pix): UTF-8 text, one key a line followed by its values, separated by
    /// tabs. A key may stand on several lines; its values are joined in file order.
    /// </summary>
    internal static class IndexReader
    {
        public static StringComparer CreateComparer(string cultureName, bool ignoreCase)
        {
            CultureInfo culture = string.IsNullOrEmpty(cultureName) ? CultureInfo.InvariantCulture : GetCulture(cultureName);
            return StringComparer.Create(culture, ignoreCase);
        }

        public static IEnumerable<string[]> ReadLines(IArchiveEntry entry)
        {
            if (entry == null)
                yield break;

            using (Stream stream = entry.Read())
            using (var reader = new StreamReader(stream, Encoding.UTF8, true))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0)
                        continue;
                    string[] parts = line.Split('\t');
                    if (parts[0].Length > 0)
                        yield return parts;
                }
            }
        }

        private static CultureInfo GetCulture(string cultureName)
        {
            try
            {
                return CultureInfo.GetCultureInfo(cultureName);
            }
            catch (CultureNotFoundException)
            {
                return CultureInfo.InvariantCulture;
            }
        }
    }
}
