/*
 * Maps a folder on disk to named zip archives. Names are filtered by extension, and each opened or
 * created file stream is wrapped in a CompressedArchiveFolder with the encrypter chosen for that
 * file's extension. Nothing is cached, so every call goes to the disk afresh.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.IO.Compression;

namespace SyreVan.IO
{
    /// <summary>
    /// The zip files of a folder on disk with the given extensions (grid sets, symbol libraries),
    /// each an archive. The content encrypter of each is asked for by its extension, so encrypted
    /// and plain kinds can share a folder.
    /// </summary>
    public class ZipFilesArchiveCollection : IArchiveCollection
    {
        private readonly Func<string, IContentEncrypter> _getContentEncrypter;
        private readonly string _path;
        private readonly string[] _extensions;

        public ZipFilesArchiveCollection(Func<string, IContentEncrypter> getContentEncrypter, string path, string[] extensions)
        {
            _getContentEncrypter = getContentEncrypter;
            _path = path;
            _extensions = extensions;
        }

        public IEnumerable<string> GetNames()
        {
            // A missing folder gives no names instead of an exception.
            if (!Directory.Exists(_path))
                return Enumerable.Empty<string>();
            // Path.GetExtension keeps the dot, so the extensions must be given with it, e.g.
            // ".zip", and case is ignored; ToList reads the folder now rather than when the names
            // are enumerated.
            return Directory.EnumerateFiles(_path)
                .Where(f => _extensions.Contains(Path.GetExtension(f), StringComparer.OrdinalIgnoreCase))
                .Select(Path.GetFileName)
                .ToList();
        }

        public IArchiveFolder OpenArchive(string name, ArchiveMode archiveMode = ArchiveMode.AutoDetect)
        {
            string path = Path.Combine(_path, name);
            if (!File.Exists(path))
                return null;

            // Every mode but Read, AutoDetect included, opens the file for writing; FileShare.Read
            // still lets others read it meanwhile.
            bool write = archiveMode != ArchiveMode.Read;
            Stream stream = new FileStream(path, FileMode.Open, write ? FileAccess.ReadWrite : FileAccess.Read, FileShare.Read);
            return new CompressedArchiveFolder(name, stream, archiveMode, false, GetContentEncrypter(name));
        }

        public IArchiveFolder CreateArchive(string name)
        {
            // Creates the folder when it is missing; FileMode.Create then empties any archive of
            // that name.
            Directory.CreateDirectory(_path);
            Stream stream = new FileStream(Path.Combine(_path, name), FileMode.Create, FileAccess.ReadWrite, FileShare.None);
            return new CompressedArchiveFolder(name, stream, ArchiveMode.Create, false, GetContentEncrypter(name));
        }

        public void DeleteArchive(string name, bool moveToRecyclebin = false)
        {
            File.Delete(Path.Combine(_path, name));
        }

        private IContentEncrypter GetContentEncrypter(string name)
        {
            // Null when no factory was given; the factory gets the extension with its dot.
            return _getContentEncrypter?.Invoke(Path.GetExtension(name));
        }
    }
}
