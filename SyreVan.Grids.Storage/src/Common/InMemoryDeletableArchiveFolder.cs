/*
 * Wraps an archive folder so that deleting an entry only marks it as deleted in memory and leaves
 * the underlying archive unchanged. Each entry that passes through GetEntry or GetEntries is
 * wrapped once per full name and kept in a case-insensitive dictionary. Because the wrapper is
 * kept, a Delete call on it stays in effect for later lookups. Writing or copying to a path
 * removes that path's wrapper first, so the next lookup wraps the new entry afresh. The collection
 * class wraps every archive it opens or creates, so each opened folder keeps its own deletion
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.IO;

namespace SyreVan.Grids.Storage.Common
{
    /// <summary>
    /// An archive folder whose entries are deleted only in memory (see <see cref="InMemoryDeletableArchiveEntry"/>):
    /// a deleted entry is no longer listed or read, stays in the archive it wraps, and can be undeleted.
    /// </summary>
    public class InMemoryDeletableArchiveFolder : IArchiveFolder
    {
        private readonly IArchiveFolder _folder;
        /// <summary>
        /// Holds one wrapper per entry FullName, ignoring case, and the wrapper carries the deleted
        /// flag. Removing a wrapper from this dictionary is therefore what undeletes an entry.
        /// </summary>
        private readonly Dictionary<string, InMemoryDeletableArchiveEntry> _entries = new Dictionary<string, InMemoryDeletableArchiveEntry>(StringComparer.OrdinalIgnoreCase);

        public InMemoryDeletableArchiveFolder(IArchiveFolder folder)
        {
            _folder = folder;
        }

        public string Name => _folder.Name;

        public string FullName => _folder.FullName;

        public ArchiveMode ArchiveMode => _folder.ArchiveMode;

        public IArchiveEntry GetEntry(string path)
        {
            // Wrapping goes through the cache, so an entry deleted earlier comes back as the same
            // wrapper and is filtered out here.
            var entry = Wrap(_folder.GetEntry(path));
            return entry == null || entry.IsDeleted ? null : entry;
        }

        public IEnumerable<IArchiveEntry> GetEntries(bool recursive = false)
        {
            // The list is built at once, so each underlying entry is wrapped and checked for
            // deletion during this call and not while the caller enumerates.
            return _folder.GetEntries(recursive).Select(Wrap).Where(e => !e.IsDeleted).ToList();
        }

        /// <summary>
        /// Subfolders are returned unwrapped, so entries reached through them are not tracked by
        /// this folder.
        /// </summary>
        public IArchiveFolder GetFolder(string path) => _folder.GetFolder(path);

        public IEnumerable<IArchiveFolder> GetFolders() => _folder.GetFolders();

        public void WriteEntry(Stream source, string path)
        {
            // Clears any in-memory deletion first so the entry just written is listed and readable
            // again.
            Undelete(path);
            _folder.WriteEntry(source, path);
        }

        public Stream WriteEncryptedEntry(string path)
        {
            Undelete(path);
            return _folder.WriteEncryptedEntry(path);
        }

        public void CopyEntry(IArchiveEntry entry)
        {
            Undelete(entry.FullName);
            // A wrapper from this class is replaced by the entry it wraps. When Unwrap gives null,
            // the wrapper itself is passed on.
            _folder.CopyEntry(entry is InMemoryDeletableArchiveEntry deletable ? deletable.Unwrap() ?? entry : entry);
        }

        public void RenameEntry(string sourcePath, string destinationPath) => _folder.RenameEntry(sourcePath, destinationPath);

        /// <summary>Brings back an entry deleted in memory.</summary>
        public void Undelete(string path)
        {
            // Undelete keys on the given path. It only affects a wrapper whose FullName equals
            // that path, ignoring case.
            lock (_entries)
            {
                _entries.Remove(path);
            }
        }

        /// <summary>
        /// Returns null for a null entry. Otherwise it returns the cached wrapper for the entry's
        /// FullName, creating and storing one on first sight.
        /// </summary>
        private InMemoryDeletableArchiveEntry Wrap(IArchiveEntry entry)
        {
            if (entry == null)
                return null;
            lock (_entries)
            {
                if (!_entries.TryGetValue(entry.FullName, out var wrapped))
                {
                    _entries[entry.FullName] = wrapped = new InMemoryDeletableArchiveEntry(entry);
                }
                return wrapped;
            }
        }

        public void Dispose() => _folder.Dispose();
    }

    /// <summary>An archive collection whose archives open as <see cref="InMemoryDeletableArchiveFolder"/>s.</summary>
    public class InMemoryDeletableArchiveCollection : IArchiveCollection
    {
        private readonly IArchiveCollection _collection;

        public InMemoryDeletableArchiveCollection(IArchiveCollection collection)
        {
            _collection = collection;
        }

        public IEnumerable<string> GetNames() => _collection.GetNames();

        /// <summary>
        /// Every call builds a new wrapping folder, so opening the same archive again starts with
        /// no deletions.
        /// </summary>
        public IArchiveFolder OpenArchive(string name, ArchiveMode archiveMode = ArchiveMode.AutoDetect) => Wrap(_collection.OpenArchive(name, archiveMode));

        public IArchiveFolder CreateArchive(string name) => Wrap(_collection.CreateArchive(name));

        public void DeleteArchive(string name, bool moveToRecyclebin = false) => _collection.DeleteArchive(name, moveToRecyclebin);

        private static IArchiveFolder Wrap(IArchiveFolder folder) => folder == null ? null : new InMemoryDeletableArchiveFolder(folder);
    }
}
