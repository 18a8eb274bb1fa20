/*
 * Reads and writes a "wordlist" element made of "word" children, each handled by
 * WordListItemSerializer. Reading passes this serializer's data serializer on, so a list built
 * with the parameterless constructor throws as soon as it meets a word. Writing clears the element
 * and appends each item in list order.
 */
using System.Xml.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid2.Common;
using SyreVan.Grids.Storage.Grid2.Common.Serialization;

namespace SyreVan.Grids.Storage.Grid2.Grids.Serialization
{
    internal class WordListSerializer : StorageSerializerBase<WordList>
    {
        private readonly LocalStorageSaveableDataSerializer _localStorageSaveableDataSerializer;

        public override string ElementName => "wordlist";
        
        public WordListSerializer()
            : this(null)
        {
        }

        public WordListSerializer(LocalStorageSaveableDataSerializer localStorageSaveableDataSerializer)
        {
            _localStorageSaveableDataSerializer = localStorageSaveableDataSerializer;
        }

        protected override WordList DeserializeInternal(XElement element)
        {
            var wordList = new WordList();
            // One item serializer is shared by all words, since it holds only the data serializer
            // reference.
            var serializer = new WordListItemSerializer(_localStorageSaveableDataSerializer);

            foreach (var wordElement in element.Elements(XmlConstants.WordListItem))
            {
                wordList.Items.Add(serializer.DeserializeDirect(wordElement));
            }
            
            return wordList;
        }

        protected override void SerializeInternal(WordList value, XElement element)
        {
            // Detaches the old word elements; an item read earlier gets its own element back from
            // Serialize, updated, and appended again.
            element.ReplaceNodes(string.Empty);
            foreach (var item in value.Items)
            {
                // The parameterless item serializer is enough here because writing never uses the
                // data serializer.
                element.Add(new WordListItemSerializer().Serialize(item));
            }
        }
        
        private static class XmlConstants
        {
            public const string WordListItem = "word";
        }
    }
}
