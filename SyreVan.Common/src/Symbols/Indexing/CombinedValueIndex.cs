using SyreVan.IO;

namespace SyreVan.Symbols.Indexing
{
    /// <summary>
    /// A symbol search index read from one .pix file of lines "word TAB symbol-id...": the words
    /// each lead to their symbols, and each symbol's caption is the first word that lists it.
    /// </summary>
    public class CombinedValueIndex
    {
        public CombinedValueIndex(IArchiveEntry entry, string cultureName)
        {
            MultiValueIndex = new MultiValueIndex(entry, cultureName);
            SingleValueIndex = new SingleValueIndex(null, cultureName);
            foreach (string word in MultiValueIndex.GetAllKeys())
            {
                foreach (string symbolId in MultiValueIndex.Values(word))
                {
                    SingleValueIndex.Add(symbolId, word);
                }
            }
        }

        /// <summary>From a search word to its symbol ids.</summary>
        public MultiValueIndex MultiValueIndex { get; }

        /// <summary>From a symbol id to its caption.</summary>
        public SingleValueIndex SingleValueIndex { get; }
    }
}
