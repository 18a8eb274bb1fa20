/*
 * Caches grid bundle categories per language code in a process-wide dictionary and fetches them
 * from the client the first time a language is requested, blocking until the fetch finishes. The
 * double-checked lock lets only one caller fetch at a time, while reads of languages already
 * cached skip the lock.
 */
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SyreVan.Grids.Storage.Synchronisation
{
    public static class OnlineGridsCategoryCache
    {
        public static IEnumerable<OnlineGridsGridBundleCategory> GetCategories(OnlineGridsClient client, string languageCode, CancellationToken cancellationToken = default)
        {
            if (!_categoryCache.ContainsKey(languageCode))
            {
                lock (_lockObject)
                {
                    if (!_categoryCache.ContainsKey(languageCode))
                    {
                        // The fetch itself ignores the caller's token, so cancelling only ends the
                        // wait, and the continuation may still fill the cache afterwards.
                        client.GetGridBundleCategoriesAsync(languageCode, CancellationToken.None).ContinueWith(
                            (t) =>
                            {
                                // Failed or cancelled fetches store nothing, so the next call
                                // tries again.
                                if (t.Status == TaskStatus.RanToCompletion)
                                {
                                    _categoryCache[languageCode] = t.Result;
                                }
                            }).Wait(cancellationToken);
                    }
                }
            }

            // Reached without an entry when the fetch failed or the wait was cancelled.
            if (!_categoryCache.ContainsKey(languageCode))
            {
                return Enumerable.Empty<OnlineGridsGridBundleCategory>();
            }
            else
            {
                return _categoryCache[languageCode];
            }
        }

        private static ConcurrentDictionary<string, OnlineGridsGridBundleCategory[]> _categoryCache = new();
        private static object _lockObject = new();
    }
}
