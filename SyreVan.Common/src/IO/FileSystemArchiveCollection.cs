/*
 * Treats each subdirectory of one disk folder as an archive and opens, creates or deletes it as a
 * FileSystemArchiveFolder. Every archive it opens or creates gets the content encrypter the
 * collection was given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SyreVan.IO
{
    /// <summary>The archives of a folder on disk that are folders themselves (e.g. one folder per locale).</summary>
    public class FileSystemArchiveCollection : IArchiveCollection
    {
        private readonly string _path;
        private readonly IContentEncrypter _contentEncrypter;

        public FileSystemArchiveCollection(IContentEncrypter contentEncrypter, string path)
        {
            _contentEncrypter = contentEncrypter;
            _path = path;
        }

        public IEnumerable<string> GetNames()
        {
            // Only immediate subdirectory names are returned; a missing root gives an empty list.
            return Directory.Exists(_path) ? Directory.EnumerateDirectories(_path).Select(Path.GetFileName).ToList() : Enumerable.Empty<string>();
        }

        public IArchiveFolder OpenArchive(string name, ArchiveMode archiveMode = ArchiveMode.AutoDetect)
        {
            string path = Path.Combine(_path, name);
            // A missing archive yields null here, while CreateArchive below makes the folder.
            return Directory.Exists(path) ? new FileSystemArchiveFolder(path, archiveMode, _contentEncrypter) : null;
        }

        public IArchiveFolder CreateArchive(string name)
        {
            // Create mode makes the folder on disk at once, as the folder's constructor does for
            // Create and Write.
            return new FileSystemArchiveFolder(Path.Combine(_path, name), ArchiveMode.Create, _contentEncrypter);
        }

        public void DeleteArchive(string name, bool moveToRecyclebin = false)
        {
            string path = Path.Combine(_path, name);
            // The whole tree is deleted; a missing folder is left alone.
            if (Directory.Exists(path))
                Directory.Delete(path, true);
        }
    }
}
