/*
 * Keeps the files of a storage container in a dictionary keyed by container key. The keys are
 * built on first use from CreateFileKeys, and each file is loaded from ArchiveFolder only when
 * GetFile first asks for it. GetFiles exposes every key, loaded or not, as a wrapper carrying the
 * key's file path, and StorageContainerPersister saves from that. Disposing the container disposes
 * its archive folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.IO;

namespace SyreVan.Grids.Storage.Common
{
    public abstract class StorageContainerBase : IStorageContainer, IDisposable
    {
        public IArchiveFolder ArchiveFolder { get; set; }

        /// <summary>
        /// Stays null until first use. A null value means the key is known but its file is not
        /// loaded yet.
        /// </summary>
        private Dictionary<IStorageContainerKey, IStorageSaveable> _files;

        protected abstract IEnumerable<IStorageContainerKey> CreateFileKeys();

        protected StorageContainerBase(IArchiveFolder archiveFolder)
        {
            ArchiveFolder = archiveFolder;
        }

        public IEnumerable<IStorageSaveable> GetFiles()
        {
            EnsureFileKeys();
            // Keys that are not loaded are still wrapped, with a null value, so their IsLoaded is
            // false. The sequence is lazy and reflects the dictionary at the time it is
            // enumerated.
            return _files.Select(x => new StorageSaveableWrapper(x.Value, x.Key.GetFilePath()));
        }

        private void EnsureFileKeys()
        {
            if (_files == null)
            {
                // ToDictionary throws if CreateFileKeys returns the same key twice.
                _files = CreateFileKeys().ToDictionary(x => x, x => default(IStorageSaveable));
            }
        }

        internal T GetFile<T>(IStorageContainerKey key) where T : class, IStorageSaveable
        {
            EnsureFileKeys();

            // Throws KeyNotFoundException for a key that is not registered, so call AddFileKey
            // first.
            T file = (T)_files[key];
            if (file == null)
            {
                // The loaded file is cached. If the loader returns null, the next call tries
                // again.
                _files[key] = file = (T)key.LoadFile(new ExternalFileLoader(() => ArchiveFolder, false), false);
            }

            return file;
        }

        /// <summary>
        /// Never loads. It returns null both for an unknown key and for a key not yet loaded.
        /// </summary>
        internal T FindFile<T>(IStorageContainerKey key) where T : class, IStorageSaveable
        {
            EnsureFileKeys();

            IStorageSaveable result;
            _files.TryGetValue(key, out result);
            return (T)result;
        }

        internal void SetFile<T>(IStorageContainerKey key, T file) where T : class, IStorageSaveable
        {
            EnsureFileKeys();

            // The indexer also adds the key if it is missing.
            _files[key] = file;
        }

        internal void RemoveFileKey(IStorageContainerKey key)
        {
            EnsureFileKeys();

            _files.Remove(key);
        }

        internal void AddFileKey(IStorageContainerKey key)
        {
            EnsureFileKeys();

            // If the key is already present, its loaded file is kept.
            if (!_files.ContainsKey(key))
            {
                _files.Add(key, null);
            }
        }

        public void Dispose()
        {
            ((IDisposable)ArchiveFolder).Dispose();
        }
    }
}
