using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Text.TextProcessing.Predictor;

namespace SyreVan.Grids.Grid3
{
    /// <summary>
    /// Puts a word list's items (and any about to be added) in the list's order: alphabetical by the language's
    /// comparer, or most frequent first as the predictor knows the words. A manually sorted list has no order to give.
    /// </summary>
    public class WordListSorter
    {
        private readonly IComparer<string> _comparer;
        private readonly IPredictor _predictor;

        public WordListSorter(IComparer<string> comparer, IPredictor predictor)
        {
            _comparer = comparer ?? StringComparer.CurrentCultureIgnoreCase;
            _predictor = predictor;
        }

        public List<WordListItem> Sort(WordList wordList, WordListItem additionalItem) => Sort(wordList, new[] { additionalItem });

        public List<WordListItem> Sort(WordList wordList, IEnumerable<WordListItem> additionalItems = null)
        {
            var items = wordList.Items.Concat(additionalItems ?? Enumerable.Empty<WordListItem>()).Distinct().ToList();
            switch (wordList.Sorting)
            {
                case WordListSorting.Alphabetical:
                    return items.OrderBy(i => i.Text?.Text ?? string.Empty, _comparer).ToList();
                case WordListSorting.Frequency:
                    if (_predictor == null)
                    {
                        return items.OrderBy(i => i.Text?.Text ?? string.Empty, _comparer).ToList();
                    }
                    var probabilities = _predictor.GetWordProbabilities(items.Select(i => i.Text?.Text ?? string.Empty).Distinct())
                        .GroupBy(s => s.Text).ToDictionary(g => g.Key, g => g.Max(s => s.Probability));
                    return items
                        .OrderByDescending(i => probabilities.TryGetValue(i.Text?.Text ?? string.Empty, out var p) ? p : 0)
                        .ThenBy(i => i.Text?.Text ?? string.Empty, _comparer)
                        .ToList();
                default:
                    return null;
            }
        }
    }
}
