/*
 * Converts a word list between Grid 2 and Grid 3, optionally appending Grid 2 phrases. Each item
 * goes through WordListItemConverter, and ConvertBack passes each item its position so that item
 * images get distinct names.
 */
using SyreVan.Grids.Storage.Grid2.Grids;
using SyreVan.Grids.Storage.Grid3.Grids;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids
{
    public static class WordListConverter
    {
        public static Grid3.Grids.WordList Convert(Grid2.Grids.WordList g2WordList, GridConverterContext context, Phrases g2Phrases = null)
        {
            IEnumerable<Grid3.Grids.WordListItem> items = g2WordList.Items.Select(w => WordListItemConverter.Convert(w, context));
            if (g2Phrases != null)
            {
                // The phrases come after all the words, ordered by their integer key, and carry no
                // image.
                items = items.Concat(g2Phrases.Items
                    .OrderBy(p => p.Key)
                    .Select(WordListItemConverter.ConvertPhrase));
            }

            return new Grid3.Grids.WordList(items);
        }

        public static Grid2.Grids.WordList ConvertBack(Grid3.Grids.WordList g3WordList)
        {
            // Items are indexed from 0, so the image names run from wordlist-0 upward. The file
            // name is always "wordlist.xml".
            return new Grid2.Grids.WordList(Enumerable.Range(0, g3WordList.Items.Count)
                .Select(i => WordListItemConverter.ConvertBack(g3WordList.Items[i], i)))
            {
                FileName = "wordlist.xml"
            };
        }
    }
}
