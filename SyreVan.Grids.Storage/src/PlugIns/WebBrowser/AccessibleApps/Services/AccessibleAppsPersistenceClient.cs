/*
 * Keeps a disk cache of S3Resource content in an archive folder rooted at the data store's path
 * for the accessible-apps JavaScript cache. SaveResource writes each resource as an entry named
 * key, ".", ETag. LoadResources reads the entries back into a concurrent dictionary the caller
 * supplies. SyncResources deletes every entry whose full name is not in a keep list. Each public
 * call opens its own folder through the injected factory and disposes it before returning, in read
 * mode for loading and modify mode for writing or deleting. When several ETags exist for one key,
 * loading picks the entry with the latest date reported by the data store.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.Grids.Storage.Services;
using SyreVan.IO;

namespace SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Services
{
    public class AccessibleAppsPersistenceClient
    {
        private readonly IDataStore _dataStore;
        /// <summary>
        /// Resolved once in the constructor; every folder this class opens and every metadata path
        /// built in LoadResource starts from this root.
        /// </summary>
        private readonly string _cacheRootPath;
        /// <summary>
        /// Called once per public operation with the cache root and a mode; the folder it returns
        /// is disposed when that operation ends.
        /// </summary>
        private readonly Func<string, ArchiveMode, IArchiveFolder> _createFileSystemArchiveFolder;

        public AccessibleAppsPersistenceClient(IDataStore dataStore, Func<string, ArchiveMode, IArchiveFolder> createFileSystemArchiveFolder)
        {
            _dataStore = dataStore;
            _createFileSystemArchiveFolder = createFileSystemArchiveFolder;
            _cacheRootPath = _dataStore.GetPath(ArchiveContentType.AccessibleAppsJavaScriptCache);
        }

        /// <summary>
        /// Adds one resource for each distinct key whose extension matches the given extension.
        /// TryAdd keeps any value already in the cache for that key. A resource that fails to load
        /// is logged and skipped, and the loop goes on.
        /// </summary>
        public void LoadResources(ConcurrentDictionary<string, S3Resource> cache, string extension)
        {
            using (var cacheFolder = _createFileSystemArchiveFolder(_cacheRootPath, ArchiveMode.Read))
            {
                foreach (var key in GetUniqueKeys(cacheFolder, extension))
                {
                    var resource = LoadResource(cacheFolder, key);

                    if (resource != null)
                    {
                        cache.TryAdd(key, resource);
                    }
                    else
                    {
                        Logger.Instance.Warn($"Accessible apps: Failed to add (probably bad) resource with key: {key}. This resource has not been added to the in-memory cache and should be removed from disk when the cache is synced with S3 or resources are cleaned up.");
                    }
                }
            }
        }

        /// <summary>
        /// The entry name includes the ETag, so saving a new ETag for a key gives a new entry name;
        /// older entries stay until SyncResources removes them. Content is written as UTF-8 to
        /// match the UTF-8 reader in LoadResource.
        /// </summary>
        public void SaveResource(string key, S3Resource resource)
        {
            var name = LocalCacheFileName(key, resource.ETag);

            using (var cacheFolder = _createFileSystemArchiveFolder(_cacheRootPath, ArchiveMode.Modify))
            using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(resource.Content)))
            {
                cacheFolder.WriteEntry(stream, name);
            }
        }

        /// <summary>
        /// resourcesToKeep must hold full entry names as built by LocalCacheFileName, not bare
        /// keys, because entry names are compared against it as they are. Each entry is checked
        /// with a linear search of the array. A failed delete is logged and the loop moves on to
        /// the next entry.
        /// </summary>
        public void SyncResources(string[] resourcesToKeep)
        {
            using (var cacheFolder = _createFileSystemArchiveFolder(_cacheRootPath, ArchiveMode.Modify))
            {
                foreach (var filename in cacheFolder.GetEntries(false).Select(entries => entries.Name).Where(name => !resourcesToKeep.Contains(name)))
                {
                    try
                    {
                        cacheFolder.GetEntry(filename).Delete(false);

                        Logger.Instance.Info($"Accessible apps: Removed old resource with name {filename}");
                    }
                    catch (System.Exception ex)
                    {
                        Logger.Instance.Warn($"Accessible apps: Failed to remove old cache file(s): {ex}");
                    }
                }
            }
        }

        /// <summary>
        /// Example: key "menu.js" and ETag "abc" give "menu.js.abc". Path.GetExtension then yields
        /// ".abc", and the name without extension gives back "menu.js".
        /// </summary>
        public static string LocalCacheFileName(string key, string etag)
        {
            return key + "." + etag;
        }

        /// <summary>
        /// Strips the last extension (the ETag) from each entry name, then keeps the names whose
        /// own extension equals extension, ignoring case. The extension argument must include the
        /// leading dot: "menu.js.abc" becomes "menu.js", whose extension ".js" matches ".js".
        /// Distinct merges the ETag versions of one key into a single key.
        /// </summary>
        private static IEnumerable<string> GetUniqueKeys(IArchiveFolder cacheFolder, string extension)
        {
            return cacheFolder.GetEntries(false).Select(e => Path.GetFileNameWithoutExtension(e.Name)).Where(key => Path.GetExtension(key).Equals(extension, System.StringComparison.OrdinalIgnoreCase)).Distinct();
        }

        private S3Resource LoadResource(IArchiveFolder cacheFolder, string key)
        {
            // Matches entries whose name without the ETag equals key, using case-sensitive
            // comparison unlike the extension check. The matches are ordered newest first by the
            // data store's date, so the most recent version wins.
            var file = cacheFolder.GetEntries(false)
                .Where(e => Path.GetFileNameWithoutExtension(e.Name) == key)
                .Select(e =>
                {
                    var localPath = Path.Combine(_cacheRootPath, e.Name);

                    // The return value of GetMetadata is ignored; only the date it puts in the out
                    // parameter is used.
                    _dataStore.GetMetadata(localPath, out var fileDate); // real creation date for the entry is the data of the file as the entry does not save it

                    return new { Entry = e, CreationDate = fileDate };
                })
                .OrderByDescending(x => x.CreationDate).FirstOrDefault();

            // No entry matched the key: this is logged and null is returned, which LoadResources
            // turns into a warning and a skip.
            if (file == null)
            {
                Logger.Instance.Warn($"Accessible apps: Could not load file with {key} from {cacheFolder.FullName}");

                return null;
            }

            // For "menu.js.abc" this gives "abc". That value is the second argument passed to
            // S3Resource.
            var encoding = Path.GetExtension(file.Entry.Name).Substring(1); //required to remove starting '.' = 'A..B.js.d98908d3d741ce5714d29ae294f02e7d'

            // file.Entry.Read() runs before the try block, so an exception thrown while opening
            // the entry reaches LoadResources. Exceptions from reading the text or building the
            // S3Resource are logged with the entry's date and give null.
            using (var reader = new StreamReader(file.Entry.Read(), System.Text.Encoding.UTF8))
            {
                try
                {
                    return new S3Resource(reader.ReadToEnd(), encoding);
                }
                catch (System.Exception ex)
                {
                    Logger.Instance.Warn($"Accessible apps: An error occured whilst loading the resource with the name {file.Entry.Name} that was created {file.CreationDate}. Exception: {ex}");
                }

                return null;
            }
        }
    }
}
