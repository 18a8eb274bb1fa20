/*
 * Developer-mode cache that layers local files over the remote resources. A refresh runs at most
 * every ten minutes: it downloads from S3, then overwrites cache entries with every file in the
 * local development folder. A folder watcher also pushes single-file changes into the caches as
 * they happen. Unlike the production cache, JSON is deserialized on every GetJsonCache call, so
 * local edits show at once.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services.Abstract;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Helpers;
using SyreVan.Grids.Storage.Services;
using SyreVan.IO;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services.DevelopmentMode
{
    public class DevAccessibleAppsResourceCache : AccessibleAppsResourceCacheBase, IAccessibleAppsResourceCache
    {
        private readonly DevAccessibleAppsResourceReader _overridingContentReader;

        private Task _populateCacheTask;
        private readonly object _cacheLock = new object();
        private DateTime _lastUpdated;
        private bool CachesAreStale => DateTime.UtcNow - _lastUpdated > TimeSpan.FromMinutes(10);

        public DevAccessibleAppsResourceCache(IAccessibleAppsRemoteResourceClient remoteResourceClient, IDataStore dataStore,
            Func<string, ArchiveMode, IArchiveFolder> createFileSystemArchiveFolder) :
            base(remoteResourceClient, dataStore, createFileSystemArchiveFolder)
        {
            // Construction fails when the remote client is in testing mode.
            if (remoteResourceClient.IsTestingMode)
            {
                throw new Exception("Grid has been started in Testing Mode and Developer Mode. These modes are incompatible.");
            }

            Logger.Instance.Info("Starting Grid in Accessible Apps developer mode");
            _overridingContentReader = new DevAccessibleAppsResourceReader(dataStore);
            // The changed path is reduced to its file name. That name becomes the cache key and,
            // through its extension, picks the JSON or JS cache.
            _overridingContentReader.FileSystemChanged += (sender, e) =>
            {
                UpdateCache(Path.GetFileName(e.Name));
            };
        }

        public IReadOnlyCollection<AccessibleAppsGridSet> GetJsonCache()
        {
            EnsureCachesAreUpToDate();
            return CommandDeserializationHelper.DeserializeJsonFiles(JsonCache);
        }

        public ConcurrentDictionary<string, S3Resource> GetJavaScriptCache()
        {
            EnsureCachesAreUpToDate();
            return JavaScriptCache;
        }

        private void EnsureCachesAreUpToDate()
        {
            lock (_cacheLock)
            {
                // Same gate as the production cache but with a ten-minute window. Callers block on
                // the running task.
                if (_populateCacheTask == null || (_populateCacheTask.IsCompleted && CachesAreStale))
                {
                    _populateCacheTask = Task.Run(async () =>
                    {
                        await PopulateCachesFromS3Async();
                        // Local files are applied after the download, so they replace remote
                        // copies under the same key. On each refresh both steps run again in that
                        // order.
                        _lastUpdated = DateTime.UtcNow;
                        LoadDevelopmentResources();
                    });
                }
            }

            _populateCacheTask.GetAwaiter().GetResult();
        }

        private void LoadDevelopmentResources()
        {
            foreach (var entry in _overridingContentReader.GetArchiveFolder().GetEntries(false))
            {
                UpdateCache(entry.Name);
            }
        }

        private void UpdateCache(string fileName)
        {
            var cache = GetCacheToUpdate(fileName);
            // Local entries carry a null ETag, so the next S3 pass never matches them and
            // downloads the remote copy of any shared key. The local file is then applied again.
            // Cleanup may also drop local-only entries, and LoadDevelopmentResources adds them
            // back.
            var localResource = new S3Resource(_overridingContentReader.GetContent(fileName), null);

            // The add and update paths return the same freshly read resource and differ only in
            // their log line.
            cache.AddOrUpdate(fileName, key => {
                Logger.Instance.Info("Accessible apps development mode: Adding in memory resource for " + fileName);
                return localResource;
            }, (key, oldResource) => {
                Logger.Instance.Info("Accessible apps development mode: Updating in memory resource for " + fileName);
                return localResource;
            });
        }
    }
}
