/*
 * Base for per-user caches that keep one manager of type T per cache id, each backed by an XML
 * entry in the user's archive folder. The constructor opens the folder using the subclass's
 * ArchiveContentType, so that property is read before the subclass constructor body runs.
 * CreateCacheManagers loads a manager for each XML entry already present, and GetManager creates
 * any missing one on demand.
 */
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.IO;
using System.IO;

namespace SyreVan.Grids.Grid3.Framework.Storage
{
    public abstract class CacheManagerBase<T> : IDisposable
    {
        private readonly LocalStorageSaveableDataSerializer _dataSerializer;

        public IArchiveFolder ArchiveFolder { get; private set; }

        protected readonly Dictionary<string, T> _cacheManagers;

        protected abstract T CreateOrLoadManager(string cacheId);

        protected abstract ArchiveUserContentType ArchiveContentType { get; }

        public CacheManagerBase(UserViewModel user)
        {
            ArchiveFolder = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveContentType, user);
            _dataSerializer = new LocalStorageSaveableDataSerializer(ArchiveFolder);
            _cacheManagers = new Dictionary<string, T>();
        }

        protected void CreateCacheManagers()
        {
            // An entry named Contacts.xml yields the id Contacts, while FileMap.xml and entries
            // that are not XML are skipped.
            foreach (string text in from e in ArchiveFolder.GetEntries()
                where e.Name.EndsWith(".xml")
                select Path.GetFileNameWithoutExtension(e.Name) into e
                where e != "FileMap"
                select e)
            {
                // Dictionary.Add throws if the id is already present, for example when GetManager
                // created that id before this runs.
                _cacheManagers.Add(text, CreateOrLoadManager(text));
            }
        }

        public T GetManager(string cacheId)
        {
            // The lock keeps two concurrent callers from both creating a manager for the same id.
            lock (_cacheManagers)
            {
                if (!_cacheManagers.ContainsKey(cacheId))
                {
                    _cacheManagers.Add(cacheId, CreateOrLoadManager(cacheId));
                }
                return _cacheManagers[cacheId];
            }
        }

        /// <summary>
        /// Disposes only the archive folder; the managers in the dictionary are not disposed here.
        /// </summary>
        public void Dispose()
        {
            ArchiveFolder.Dispose();
        }
    }
}
