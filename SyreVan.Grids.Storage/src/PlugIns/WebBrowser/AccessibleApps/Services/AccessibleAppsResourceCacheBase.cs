/*
 * Shared storage and sync logic for the accessible apps caches: one dictionary for .json resources
 * and one for .js resources. Outside testing mode, the constructor fills both from local
 * persistence. PopulateCachesFromS3Async then downloads only resources whose ETag differs and
 * saves them locally. It also drops cached and persisted entries whose key and ETag no longer
 * appear remotely. In testing mode nothing is loaded, saved or pruned locally, and keys are stored
 * without their folder prefix.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services.Abstract;
using SyreVan.Grids.Storage.Services;
using SyreVan.IO;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services
{
    public abstract class AccessibleAppsResourceCacheBase
    {
        private readonly IAccessibleAppsRemoteResourceClient _remoteResourceClient;
        private readonly AccessibleAppsPersistenceClient _persistenceClient;

        /// <summary>
        /// Keyed by the full remote key, or by the bare file name in testing mode. Each value holds
        /// the content and its ETag.
        /// </summary>
        protected readonly ConcurrentDictionary<string, S3Resource> JsonCache = new ConcurrentDictionary<string, S3Resource>();
        protected readonly ConcurrentDictionary<string, S3Resource> JavaScriptCache = new ConcurrentDictionary<string, S3Resource>();

        protected AccessibleAppsResourceCacheBase(IAccessibleAppsRemoteResourceClient remoteResourceClient, IDataStore dataStore,
            Func<string, ArchiveMode, IArchiveFolder> createFileSystemArchiveFolder)
        {
            _remoteResourceClient = remoteResourceClient;
            _persistenceClient = new AccessibleAppsPersistenceClient(dataStore, createFileSystemArchiveFolder);

            // In testing mode the caches start empty, so only what the remote listing returns is
            // used.
            if (_remoteResourceClient.IsTestingMode == false)
            {
                _persistenceClient.LoadResources(JsonCache, ".json");
                _persistenceClient.LoadResources(JavaScriptCache, ".js");
            }
        }

        protected async Task PopulateCachesFromS3Async()
        {
            // A null listing leaves the caches untouched and skips cleanup.
            var remoteResources = await _remoteResourceClient.ListResources();
            if (remoteResources == null)
            {
                return;
            }

            foreach (var remoteResource in remoteResources)
            {
                // A failure on one resource is logged and the loop moves on to the next, so one
                // bad key does not stop the rest. An unexpected extension thrown by
                // GetCacheToUpdate counts as such a failure.
                try
                {
                    var cache = GetCacheToUpdate(remoteResource.Key);
                    // The download is skipped when the cached ETag equals the ETag from the
                    // listing.
                    if (cache.TryGetValue(remoteResource.Key, out var resource) && resource.ETag == remoteResource.Value)
                    {
                        continue;
                    }

                    var newResource = await _remoteResourceClient.GetResource(remoteResource.Key);

                    Logger.Instance.Info($"Accessible apps: New accessible apps resource obtained from S3: {remoteResource.Key} Etag: {newResource.ETag}");
                    // In testing mode a key such as "folder/site.json" is stored as "site.json".
                    // Otherwise the full key is stored.
                    cache.AddOrUpdate(_remoteResourceClient.IsTestingMode ? TrimFolder(remoteResource.Key) : remoteResource.Key, newResource, (key, oldResource) => newResource);
                    if (_remoteResourceClient.IsTestingMode == false)
                    {
                        _persistenceClient.SaveResource(remoteResource.Key, newResource);
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance.Error($"Accessible apps S3 populate caches Exception for resource: {remoteResource.Key} - {e}");
                }
            }

            // Testing mode returns here, so nothing persisted or cached is pruned.
            if (_remoteResourceClient.IsTestingMode)
            {
                return;
            }

            CleanUpResources(remoteResources);
        }

        private void CleanUpResources(IReadOnlyDictionary<string, string> remoteResources)
        {
            // Each identifier is built from a remote key together with its listed ETag, by the
            // same function later applied to the cached entries.
            var remoteResourceIdentifiers = remoteResources.Select(r => AccessibleAppsPersistenceClient.LocalCacheFileName(r.Key, r.Value)).ToArray();

            RemoveOrphanedResources(JsonCache, remoteResourceIdentifiers);
            RemoveOrphanedResources(JavaScriptCache, remoteResourceIdentifiers);

            // Local persistence is then brought in line with the same set of identifiers.
            _persistenceClient.SyncResources(remoteResourceIdentifiers);
        }

        private void RemoveOrphanedResources(ConcurrentDictionary<string, S3Resource> cache, string[] remoteResourceIdentifiers)
        {
            // Cached entries are checked on the same key and ETag identifier. Changed resources
            // were already replaced earlier in this pass. So the entries removed here are those
            // deleted remotely, and those whose download failed and that still hold an old ETag.
            // The query is materialized first so removal works from a fixed set.
            var orphanedResources = cache.Where(r => !remoteResourceIdentifiers.Contains(AccessibleAppsPersistenceClient.LocalCacheFileName(r.Key, r.Value.ETag))).ToArray();
            if (orphanedResources.Any() == false)
            {
                return;
            }

            foreach (var orphanedResource in orphanedResources)
            {
                cache.TryRemove(orphanedResource.Key, out _);
            }
        }

        /// <summary>
        /// The cache is chosen by the text after the last period, compared case-sensitively.
        /// "a/site.json" goes to JsonCache and "a/site.js" goes to JavaScriptCache. "site.JSON" and
        /// "readme" both throw ArgumentOutOfRangeException.
        /// </summary>
        protected ConcurrentDictionary<string, S3Resource> GetCacheToUpdate(string remoteResourceKey)
        {
            var fileExtensions = remoteResourceKey.Split('.');
            if (fileExtensions.Length < 2)
            {
                throw new ArgumentOutOfRangeException(nameof(remoteResourceKey), $"Expect cache key, {remoteResourceKey} to have more than one part when split on the period character");
            }
            if (fileExtensions.Last().Equals("json", StringComparison.Ordinal))
            {
                return JsonCache;
            }
            if (fileExtensions.Last().Equals("js", StringComparison.Ordinal))
            {
                return JavaScriptCache;
            }
            throw new ArgumentOutOfRangeException(nameof(remoteResourceKey), $"Unexpected file extension {fileExtensions.Last()} in key {remoteResourceKey}");
        }

        /// <summary>
        /// Requires exactly one slash, so "folder/site.js" becomes "site.js" while "a/b/site.js"
        /// throws.
        /// </summary>
        private static string TrimFolder(string remoteResourceKey)
        {
            var parts = remoteResourceKey.Split('/');
            if (parts.Length != 2)
            {
                throw new ArgumentOutOfRangeException("Accessible apps TESTING MODE: Expect cache key, \"" + remoteResourceKey + "\" to have exactly two parts with split on a forward slash character");
            }
            return parts.Last();
        }
    }
}
