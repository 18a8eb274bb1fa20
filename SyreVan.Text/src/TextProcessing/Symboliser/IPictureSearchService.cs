/*
 * Contract for searching pictures across sources, either passing each result to a callback or
 * returning the results, plus finding a single symbol and mapping category names to sources.
 */
using System.Collections.Generic;
using SyreVan.Symbols;

namespace SyreVan.Text.TextProcessing.Symboliser
{
    public interface IPictureSearchService
    {
        IEnumerable<IPictureSearchSource> AvailableSources { get; }

        void Search(IEnumerable<IPictureSearchSource> sources, string searchTerm, System.Func<PictureSearchResult, bool> processResult, PictureSearchSourceType sourceType);

        IEnumerable<PictureSearchResult> Search(string searchTerm, PredictiveSearch predictiveSearch = PredictiveSearch.StartOfWord, IEnumerable<IPictureSearchSource> sources = null);

        ISymbol SearchOne(string searchTerm, bool censorable);

        Dictionary<string, IPictureSearchSource[]> GetCategories();
    }
}
