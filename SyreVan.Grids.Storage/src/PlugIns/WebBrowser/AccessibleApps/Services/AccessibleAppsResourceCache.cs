/*
 * Production cache that refreshes resources from the remote bucket on demand, at most once every
 * two hours. Callers of either getter block until the current refresh task finishes. The task
 * downloads changed resources into the base class dictionaries, then deserializes the JSON ones
 * into grid sets, which are returned as a fresh list.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services.Abstract;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Helpers;
using SyreVan.Grids.Storage.Services;
using SyreVan.IO;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services
{
    public class AccessibleAppsResourceCache : AccessibleAppsResourceCacheBase, IAccessibleAppsResourceCache
    {
        private Task<List<AccessibleAppsGridSet>> _populateCacheTask;
        private readonly object _cacheLock = new object();
        private DateTime _lastUpdated;
        private bool CachesAreStale => DateTime.UtcNow - _lastUpdated > TimeSpan.FromHours(2);

        public AccessibleAppsResourceCache(IAccessibleAppsRemoteResourceClient remoteResourceClient, IDataStore dataStore, Func<string, ArchiveMode, IArchiveFolder> createFileSystemArchiveFolder) :
            base(remoteResourceClient, dataStore, createFileSystemArchiveFolder)
        {
        }

        public IReadOnlyCollection<AccessibleAppsGridSet> GetJsonCache()
        {
            return EnsureCachesAreUpToDate();
        }

        public ConcurrentDictionary<string, S3Resource> GetJavaScriptCache()
        {
            EnsureCachesAreUpToDate();
            return JavaScriptCache;
        }

        private List<AccessibleAppsGridSet> EnsureCachesAreUpToDate()
        {
            lock (_cacheLock)
            {
                // A new refresh starts only on first use, or when the previous task has finished
                // and two hours have passed since _lastUpdated. While a task is running, every
                // caller waits on that same task.
                if (_populateCacheTask == null || (_populateCacheTask.IsCompleted && CachesAreStale))
                {
                    _populateCacheTask = Task.Run(async () =>
                    {
                        await PopulateCachesFromS3Async();

                        lock (_cacheLock)
                        {
                            _lastUpdated = DateTime.UtcNow;
                            // The deserialized list is the task's result, so later calls reuse it
                            // without parsing again until the next refresh replaces the task.
                            return CommandDeserializationHelper.DeserializeJsonFiles(JsonCache);
                        }
                    });
                }
            }

            // ToList gives each caller its own list, though the grid set objects inside it are
            // shared.
            return _populateCacheTask.GetAwaiter().GetResult().ToList();
        }
    }
}
