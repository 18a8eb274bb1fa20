/*
 * Converts single word-list entries. In Grid 2 text, a leading underscore marks a suffix and a
 * trailing space follows each word. In Grid 3 this is stored as a PartOfSpeech value and a text
 * base that carries the symbol from the item's image.
 */
using SyreVan.Grids.Storage.Grid2.Grids;
using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
using SyreVan.Text.ObjectModel.Controller;
using System.Collections.Generic;

namespace SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Grids
{
    public static class WordListItemConverter
    {
        public static Grid3.Grids.WordListItem Convert(Grid2.Grids.WordListItem g2WordListItem, GridConverterContext context)
        {
            Grid3.Grids.GridImage image = GridImageConverter.Convert(g2WordListItem.Image, context);

            string text = g2WordListItem.Text.Trim();
            var partOfSpeech = PartOfSpeech.Noun;

            // The trimmed text decides the part of speech. For example, "_ing" becomes "ing"
            // marked as a suffix, and any other text is marked as a noun.
            if (text.StartsWith("_"))
            {
                text = text.Substring(1);
                partOfSpeech = PartOfSpeech.Suffix;
            }

            return new Grid3.Grids.WordListItem(DocumentController.CreateTextBase(text, GridImageSymbolConverter.Convert(image))) { Image = image, PartOfSpeech = partOfSpeech };
        }

        public static Grid3.Grids.WordListItem ConvertPhrase(KeyValuePair<int, string> g2Phrase)
        {
            // A phrase keeps only its text. It has no image, and its part of speech is whatever
            // the constructor sets.
            return new(DocumentController.CreateTextBase(g2Phrase.Value));
        }

        public static Grid2.Grids.WordListItem ConvertBack(Grid3.Grids.WordListItem g3WordListItem, int index)
        {
            // The Grid 2 form is rebuilt. For example, a suffix "ing" becomes "_ing ". The index
            // only names the exported image.
            string text = g3WordListItem.Text.Text + " ";

            if (g3WordListItem.PartOfSpeech == PartOfSpeech.Suffix)
            {
                text = "_" + text;
            }

            return new WordListItem() { Image = GridImageConverter.ConvertBack(g3WordListItem.Image, $"wordlist-{index}"), Text = text };
        }
    }
}
