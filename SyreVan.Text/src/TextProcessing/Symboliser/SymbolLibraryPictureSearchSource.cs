/*
 * Answers picture searches against one symbol library's indexes, turning matching symbol ids into
 * results with a caption and a library symbol. A start-of-word search splits the term into runs of
 * up to four words, looks up each run exactly, then adds prefix matches for the whole term; other
 * searches look up the term exactly. The multi-value index maps search terms or categories to
 * symbol ids, and the combined index's single-value index maps each id to its caption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Symbols;
using SyreVan.Symbols.Indexing;
using SyreVan.Symbols.SymbolLibraryService;
using SyreVan.Text.TextProcessing.Predictor;

namespace SyreVan.Text.TextProcessing.Symboliser;

public class SymbolLibraryPictureSearchSource : IPictureSearchSource
{
    internal const int MaxWordsPerSymbol = 4;

    private readonly MultiValueIndex _searchIndex;

    private readonly CombinedValueIndex _index;

    private readonly Func<IPredictor> _getPredictor;

    public string Name { get; }

    public PictureSearchSourceType SourceType { get; }

    /// <summary>
    /// A search index given to the constructor overrides the combined index's own multi-value
    /// index.
    /// </summary>
    private MultiValueIndex SearchIndex => _searchIndex ?? _index.MultiValueIndex;

    public SymbolLibraryPictureSearchSource(string name, CombinedValueIndex index, PictureSearchSourceType sourceType, Func<IPredictor> getPredictor, MultiValueIndex searchIndex = null)
    {
        Name = name;
        _index = index;
        _searchIndex = searchIndex;
        SourceType = sourceType;
        _getPredictor = getPredictor;
    }

    public IEnumerable<PictureSearchResult> Search(string searchTerm, PredictiveSearch predictiveSearch = PredictiveSearch.ExactMatch, Func<PictureSearchResult, bool> processResult = null)
    {
        IEnumerable<string> symbolIds;
        if (predictiveSearch == PredictiveSearch.StartOfWord)
        {
            // Run lookups come first, in ParsePhrase's order, and Distinct keeps the first
            // occurrence, so they rank ahead of prefix matches.
            symbolIds = PredictorHelper.ParsePhrase(_getPredictor, searchTerm, MaxWordsPerSymbol).ToArray().SelectMany((Suggestion s) => SearchExact(s.Text)).Concat(SearchFuzzy(searchTerm));
        }
        else
        {
            symbolIds = SearchExact(searchTerm);
        }

        PictureSearchResult[] results = symbolIds.Distinct().Where((string x) => x != null).Select(CreatePictureSearchResult).ToArray();
        // The callback sees results in order and stops on false; the full array is returned either
        // way.
        if (processResult != null)
        {
            foreach (PictureSearchResult result in results)
            {
                if (!processResult(result))
                {
                    break;
                }
            }
        }

        return results;
    }

    private IEnumerable<string> SearchExact(string searchTerm)
    {
        // Terms with no letter or digit return nothing.
        if (!searchTerm.ToCharArray().Any((char c) => char.IsLetterOrDigit(c)))
        {
            return Enumerable.Empty<string>();
        }

        IEnumerable<string> result = SearchIndex.Values(searchTerm);
        string trimmedTerm = searchTerm;
        while (trimmedTerm != string.Empty && !char.IsLetterOrDigit(trimmedTerm[trimmedTerm.Length - 1]))
        {
            trimmedTerm = trimmedTerm.Substring(0, trimmedTerm.Length - 1);
        }

        if (trimmedTerm != searchTerm)
        {
            result = result.Concat(SearchIndex.Values(trimmedTerm));
        }

        // Example: "ice-cream!" looks up "ice-cream!", then "ice-cream" without trailing
        // punctuation, then "ice cream" with inner punctuation turned to spaces.
        string spacedTerm = new string(trimmedTerm.ToCharArray().Select((char c) => char.IsLetterOrDigit(c) ? c : ' ').ToArray()).Trim();
        if (spacedTerm != trimmedTerm)
        {
            result = result.Concat(SearchIndex.Values(spacedTerm));
        }

        return result;
    }

    private IEnumerable<string> SearchFuzzy(string searchTerm)
    {
        if (searchTerm.Length <= 2)
        {
            return Enumerable.Empty<string>();
        }

        // The prefix test uses the caption index's comparer, and ids come out shortest caption
        // first.
        return from term in SearchIndex.GetAllKeys()
               where LocaleStringComparer.StartsWith(term, searchTerm, _index.SingleValueIndex.Comparer)
               from k in SearchIndex.Values(term)
               orderby _index.SingleValueIndex.Value(k).Length
               select k;
    }

    public PictureSearchResult CreatePictureSearchResult(string symbolId)
    {
        // The library id is the converted Name followed by the symbol id.
        return new PictureSearchResult(_index.SingleValueIndex.Value(symbolId), new LibrarySymbol(PictureLibraryHelper.ConvertLibraryKeyToId(Name) + symbolId), this);
    }

    public IEnumerable<string> GetCategories()
    {
        return SearchIndex.GetAllKeys();
    }

    public string GetCaptionForSymbolReference(SymbolReference symbolReference)
    {
        return _index.SingleValueIndex.Value(symbolReference.SymbolId);
    }
}
