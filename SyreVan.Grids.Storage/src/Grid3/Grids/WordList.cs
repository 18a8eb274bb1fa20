/*
 * Word list attached to a grid: a bulk-change observable collection of items plus a sorting mode,
 * and a helper that reports when the item count reaches 10000. It gathers every item's pictures,
 * deep-clones itself, and compares content while ignoring items with empty text.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Collections.Generic;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
    public class WordList : KeepsUnknownNodesBase
    {
        public const int MaxItems = 10000;
        public static string GetErrorMessage(int itemCount)
        {
            // The limit counts as reached at exactly 10000: 9999 gives null, while 10000 gives the
            // translated message with the count filled in.
            if (itemCount >= MaxItems)
                return string.Format(StringTranslator.T("Word list contains {0} items, remove some before adding more.", "Word List Editor"), itemCount);
            return null;
        }

        [System.Xml.Serialization.XmlArray]
        [System.Xml.Serialization.XmlArrayItem(typeof(WordListItem))]
        public BulkChangeObservableCollection<WordListItem> Items { get; set; }

        public WordListSorting Sorting { get; set; }

        public WordList() : this(new System.Collections.ObjectModel.ObservableCollection<WordListItem>())
        {
        }

        public WordList(IEnumerable<WordListItem> items)
        {
            Items = new BulkChangeObservableCollection<WordListItem>(items);
        }

        public IEnumerable<GridImage> GetImages()
        {
            return Items.SelectMany(x => x.GetImages());
        }

        public WordList Clone()
        {
            return new WordList(Items.Select(item => item.Clone())) { Sorting = Sorting };
        }

        public bool ContentEquals(WordList wordList)
        {
            // Items with empty text are dropped on both sides before pairing, so [A, empty, B]
            // equals [A, B]; the remaining items must match in order, and then the sorting modes
            // must agree.
            var itemsWithContent = Items
                .Where(item => !string.IsNullOrEmpty(item.Text.Text)).ToList();
            var otherItemsWithContent = wordList.Items
                .Where(item => !string.IsNullOrEmpty(item.Text.Text)).ToList();
            if (itemsWithContent.Count != otherItemsWithContent.Count)
                return false;
            for (int index = 0; index < itemsWithContent.Count; index++)
            {
                if (!itemsWithContent[index].ContentEquals(otherItemsWithContent[index]))
                    return false;
            }
            if (Sorting != wordList.Sorting)
                return false;

            return true;
        }
    }
}
