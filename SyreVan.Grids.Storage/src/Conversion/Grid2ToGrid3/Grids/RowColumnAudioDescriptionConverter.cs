/*
 * Copies Grid 2 audio cues onto Grid 3 row or column definitions as audio descriptions, using ids
 * made of a three-letter prefix followed by a 1-based position. Both public overloads share one
 * parser and differ only in the prefix and in the setter they pass.
 */
using SyreVan.Grids.Storage.Grid2.Grids;
using SyreVan.Grids.Storage.Grid3.Grids;
using System;
using System.Linq;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids
{
    public static class RowColumnAudioDescriptionConverter
    {
        public static void Convert(RowDefinitionCollection rows, CueCollection g2Cues)
        {
            // Works for any collection, because the lambda writes through the index the parser
            // gives it.
            ConvertInternal(g2Cues, "row", rows.Count, (index, str) => rows[index].AudioDescription = str);
        }

        public static void Convert(ColumnDefinitionCollection columns, CueCollection g2Cues)
        {
            ConvertInternal(g2Cues, "col", columns.Count, (index, str) => columns[index].AudioDescription = str);
        }

        private static void ConvertInternal(CueCollection g2Cues, string id, int collectionCount, Action<int, string> setDescription)
        {
            if (g2Cues == null)
            {
                return;
            }

            // Cues with blank text or a null id are skipped. When several cues target the same
            // index, the last one wins.
            foreach (var c in g2Cues.Where(c => !string.IsNullOrWhiteSpace(c.Text) && c.Id?.StartsWith(id) == true))
            {
                // Both prefixes are three characters long, so Substring(3) takes the number. For
                // example, "row3" parses to 3 and becomes index 2. Ids that cannot be parsed, or
                // that fall outside 1 to collectionCount, are ignored.
                if (int.TryParse(c.Id.Substring(3), out var index))
                {
                    index--;
                    if (index >= 0 && index < collectionCount)
                    {
                        setDescription.Invoke(index, c.Text);
                    }
                }
            }
        }
    }
}
