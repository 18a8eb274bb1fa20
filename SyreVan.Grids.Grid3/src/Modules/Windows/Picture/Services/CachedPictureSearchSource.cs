/*
 * Wraps another picture source and keeps the results it returned for each search term, so a
 * repeated term replays the stored list instead of searching again. One lock guards only the
 * term-to-list lookup, and each list is then locked separately. Searches for different terms can
 * run side by side, while two searches for the same term wait, and the second reuses the first
 * one's results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Text.TextProcessing.Symboliser;

namespace SyreVan.Grids.Grid3.Modules.Windows.Picture.Services
{
    class CachedPictureSearchSource : IPictureSearchSource
    {
        private IPictureSearchSource _searchSource;
        /// <summary>
        /// Keyed by the exact term string, so "Cat" and "cat" are cached separately; an empty list
        /// means the term is still to be searched.
        /// </summary>
        private Dictionary<string, List<PictureSearchResult>> _cachedResults;
        private object _cacheLock;

        public CachedPictureSearchSource(IPictureSearchSource source)
        {
            _searchSource = source;
            _cachedResults = new Dictionary<string, List<PictureSearchResult>>();
            _cacheLock = new object();
        }

        public Type BaseType
        {
            get { return _searchSource.GetType(); }
        }

        public string Name
        {
            get { return _searchSource.Name; }
        }

        public PictureSearchSourceType SourceType
        {
            get { return _searchSource.SourceType; }
        }

        public IEnumerable<PictureSearchResult> Search(string searchTerm, PredictiveSearch predictiveSearch = PredictiveSearch.None, Func<PictureSearchResult, bool> processResult = null)
        {
            bool hasResults;
            List<PictureSearchResult> results = null;
            List<PictureSearchResult> cached;

            // The empty list is created under the shared lock so that concurrent callers with a
            // new term all get the same list object to lock below.
            lock (_cacheLock)
            {
                hasResults = _cachedResults.ContainsKey(searchTerm);
                if (!hasResults)
                    _cachedResults.Add(searchTerm, new List<PictureSearchResult>());
                else
                    hasResults = _cachedResults[searchTerm].Count > 0;
                cached = _cachedResults[searchTerm];

            }

            lock (cached)
            {

                // A list that is still empty triggers the inner search, which runs processResult
                // itself. If that search returned nothing, the next call for the term searches
                // again.
                if (cached.Count == 0)
                {
                    results = _searchSource.Search(searchTerm, predictiveSearch, processResult).ToList();
                    cached.AddRange(results);
                    return results;
                }
                else
                    results = cached;
            }

            // On a cache hit the caller's callback is replayed over the stored results here,
            // stopping at the first result for which it returns false.
            foreach (var result in results)
            {
                if(processResult!=null && !processResult(result))
                    break;
            }

            return results;
        }

        public IEnumerable<PictureSearchResult> SearchExact(string searchTerm, bool censorable)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<string> GetCategories()
        {
            throw new NotSupportedException();
        }
    }
}
