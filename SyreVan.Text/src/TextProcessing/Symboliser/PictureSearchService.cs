/*
 * Fans a search term out to a set of picture search sources and collects their results, after
 * stripping ignored diacritics and lowercasing the term. Sources are split by type: Search sources
 * answer text queries, while Category sources answer category lookups and list categories. Caption
 * lookup routes a symbol reference to the library source whose name matches its library key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Symbols;
using SyreVan.Symbols.SymbolLibraryService;
using SyreVan.Text.TextProcessing.Predictor;

namespace SyreVan.Text.TextProcessing.Symboliser;

public class PictureSearchService : IPictureSearchService
{
    private readonly IEnumerable<IPictureSearchSource> _availableSources;

    public IEnumerable<IPictureSearchSource> AvailableSources => _availableSources;

    public PictureSearchService(IEnumerable<IPictureSearchSource> sources)
    {
        // Enumerated once here so the passed sources are not re-evaluated on every search.
        _availableSources = sources.ToList();
    }

    public void Search(IEnumerable<IPictureSearchSource> sources, string searchTerm, Func<PictureSearchResult, bool> processResult, PictureSearchSourceType sourceType)
    {
        // Sources run in parallel, so processResult may be called from several threads at once.
        // Category searches use exact match; other types use start-of-word.
        Parallel.ForEach(sources.Where(source => source.SourceType == sourceType), s => s.Search(Characters.RemoveIgnoredDiacritics(searchTerm ?? string.Empty).ToLower(), sourceType == PictureSearchSourceType.Category ? PredictiveSearch.ExactMatch : PredictiveSearch.StartOfWord, processResult));
    }

    public IEnumerable<PictureSearchResult> Search(string searchTerm, PredictiveSearch predictiveSearch = PredictiveSearch.StartOfWord, IEnumerable<IPictureSearchSource> sources = null)
    {
        // Lazy: sources are queried only as the caller enumerates the result.
        return (sources ?? _availableSources).Where(s => s.SourceType == PictureSearchSourceType.Search).SelectMany(s => s.Search(Characters.RemoveIgnoredDiacritics(searchTerm ?? string.Empty).ToLower(), predictiveSearch));
    }

    public ISymbol SearchOne(string searchTerm, bool censorable)
    {
        PictureSearchResult pictureSearchResult = Search(searchTerm, PredictiveSearch.ExactMatch).FirstOrDefault();
        if (pictureSearchResult != null)
        {
            return pictureSearchResult.Image;
        }

        return null;
    }

    public string GetCaptionForSymbolReference(SymbolReference symbolReference)
    {
        // Source names are compared with the lowercased library key; no match gives an empty
        // caption.
        SymbolLibraryPictureSearchSource librarySource = _availableSources.Where(s => s is SymbolLibraryPictureSearchSource && s.Name == symbolReference.LibraryKey.ToLower()).Select(s => (SymbolLibraryPictureSearchSource)s).FirstOrDefault();
        if (librarySource != null)
        {
            return librarySource.GetCaptionForSymbolReference(symbolReference);
        }
        return "";
    }

    public Dictionary<string, IPictureSearchSource[]> GetCategories()
    {
        // A category offered by several sources maps to all of them.
        return _availableSources.Where(s => s.SourceType == PictureSearchSourceType.Category).SelectMany(s => s.GetCategories().Select(c => new { source = s, category = c })).ToLookup(sc => sc.category, sc => sc.source)
                .ToDictionary(c => c.Key, c => c.ToArray());
    }
}
