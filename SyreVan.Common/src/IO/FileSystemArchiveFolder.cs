/*
 * Exposes a disk folder as an archive folder and its files as entries. Every folder reached from
 * one root keeps that root path and its own path relative to it. Entries' full names are relative
 * to the root, so CopyEntry can place a copy at the same subpath elsewhere. Writes pass through
 * the content encrypter when one is set, and the same encrypter lets a copy be a plain file copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SyreVan.IO
{
    /// <summary>
    /// A folder on disk as an archive folder. Its entries' full names are their paths from the
    /// root folder it was opened on; its own full name is its path on disk. Opened to write or
    /// create, the folder is created when missing.
    /// </summary>
    public class FileSystemArchiveFolder : IArchiveFolder
    {
        private readonly string _rootPath;
        /// <summary>
        /// The path from the root, "" for the root itself, combined with the root on each use.
        /// </summary>
        private readonly string _relativePath;
        private readonly IContentEncrypter _contentEncrypter;

        public FileSystemArchiveFolder(string path, ArchiveMode archiveMode = ArchiveMode.Read, IContentEncrypter contentEncrypter = null)
            : this(path, string.Empty, archiveMode, contentEncrypter)
        {
        }

        private FileSystemArchiveFolder(string rootPath, string relativePath, ArchiveMode archiveMode, IContentEncrypter contentEncrypter)
        {
            _rootPath = rootPath;
            _relativePath = relativePath;
            _contentEncrypter = contentEncrypter;
            ArchiveMode = archiveMode;
            // Only Write and Create make the folder; Read, Update and AutoDetect leave a missing
            // folder missing.
            if (archiveMode == ArchiveMode.Write || archiveMode == ArchiveMode.Create)
            {
                Directory.CreateDirectory(FullName);
            }
        }

        /// <summary>
        /// The trim makes a path given with a closing separator still yield its last segment.
        /// </summary>
        public string Name => Path.GetFileName(FullName.TrimEnd(Path.DirectorySeparatorChar));

        public string FullName => _relativePath.Length == 0 ? _rootPath : Path.Combine(_rootPath, _relativePath);

        public ArchiveMode ArchiveMode { get; }

        public IArchiveEntry GetEntry(string path)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            // The path is taken relative to this folder, but the entry is created with the path
            // relative to the root.
            string relative = GetRelativePath(path);
            return File.Exists(Path.Combine(_rootPath, relative)) ? CreateEntry(relative) : null;
        }

        public IEnumerable<IArchiveEntry> GetEntries(bool recursive = false)
        {
            if (!Directory.Exists(FullName))
                return Enumerable.Empty<IArchiveEntry>();
            // Each file's full name is computed relative to the root, not to this folder.
            return Directory.EnumerateFiles(FullName, "*", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
                .Select(f => CreateEntry(Path.GetRelativePath(_rootPath, f)))
                .ToList();
        }

        public IArchiveFolder GetFolder(string path)
        {
            string relative = GetRelativePath(path);
            // Only Read mode requires the folder to exist. In Write or Create mode the new
            // folder's constructor creates it.
            if (ArchiveMode == ArchiveMode.Read && !Directory.Exists(Path.Combine(_rootPath, relative)))
                return null;
            return new FileSystemArchiveFolder(_rootPath, relative, ArchiveMode, _contentEncrypter);
        }

        public IEnumerable<IArchiveFolder> GetFolders()
        {
            if (!Directory.Exists(FullName))
                return Enumerable.Empty<IArchiveFolder>();
            // Subfolders keep the same root and mode and get their path relative to that root.
            return Directory.EnumerateDirectories(FullName)
                .Select(d => (IArchiveFolder)new FileSystemArchiveFolder(_rootPath, Path.GetRelativePath(_rootPath, d), ArchiveMode, _contentEncrypter))
                .ToList();
        }

        public void WriteEntry(Stream source, string path)
        {
            using (Stream output = WriteEncryptedEntry(path))
            {
                source.CopyTo(output);
            }
        }

        public Stream WriteEncryptedEntry(string path)
        {
            // Missing parent directories are created before the file is opened.
            string fullPath = PrepareFile(path);
            // Readers may be let in (a folder watcher opens a file as soon as it appears; an exclusive open then fails off Windows).
            if (_contentEncrypter == null)
                return new FileStream(fullPath, FileMode.Create, FileAccess.Write, FileShare.Read);
            // Encryption works on the whole content at once, so the data is collected by the
            // stream and the file is written and encrypted only when the callback receives it.
            // FileMode.Create truncates an existing file.
            return new WriteOnCloseStream(data =>
            {
                using (var output = new FileStream(fullPath, FileMode.Create, FileAccess.Write, FileShare.Read))
                {
                    _contentEncrypter.Encrypt(data, output);
                }
            });
        }

        public void CopyEntry(IArchiveEntry entry)
        {
            // With the same encrypter object the file's bytes are already in the right form, so a
            // file copy, overwriting any existing file, replaces decrypting and re-encrypting.
            if (entry is FileSystemArchiveEntry fileEntry && fileEntry.ContentEncrypter == _contentEncrypter)
            {
                File.Copy(fileEntry.FilePath, PrepareFile(entry.FullName), true);
                return;
            }
            using (Stream source = entry.Read())
            {
                WriteEntry(source, entry.FullName);
            }
        }

        public void RenameEntry(string sourcePath, string destinationPath)
        {
            // The overwrite flag replaces an existing destination; the destination's directories
            // are created first.
            File.Move(Path.Combine(_rootPath, GetRelativePath(sourcePath)), PrepareFile(destinationPath), true);
        }

        public void Dispose()
        {
        }

        private FileSystemArchiveEntry CreateEntry(string relativeToRoot)
        {
            return new FileSystemArchiveEntry(Path.Combine(_rootPath, relativeToRoot), relativeToRoot, _contentEncrypter);
        }

        private string GetRelativePath(string path)
        {
            // Both separators become the platform's and leading ones are trimmed, so under "en",
            // "/img\a.png" becomes "en/img/a.png" on Linux.
            string normalised = path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar);
            return _relativePath.Length == 0 ? normalised : Path.Combine(_relativePath, normalised);
        }

        private string PrepareFile(string path)
        {
            string fullPath = Path.Combine(_rootPath, GetRelativePath(path));
            // CreateDirectory does nothing when the directory already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            return fullPath;
        }
    }

    /// <summary>A file of a <see cref="FileSystemArchiveFolder"/>.</summary>
    public class FileSystemArchiveEntry : ArchiveEntryBase
    {
        public FileSystemArchiveEntry(string filePath, string fullName, IContentEncrypter contentEncrypter)
            : base(contentEncrypter)
        {
            FilePath = filePath;
            FullName = fullName;
        }

        /// <summary>The file's path on disk.</summary>
        public string FilePath { get; }

        /// <summary>
        /// The name comes from the disk path, while FullName stays relative to the root.
        /// </summary>
        public override string Name => Path.GetFileName(FilePath);

        public override string FullName { get; }

        public override Stream ReadEncrypted()
        {
            // Other handles may still write or delete the file while it is being read.
            return new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        }

        /// <summary>Deletes the file; this platform has no recycle bin to move it to.</summary>
        public override void Delete(bool moveToRecyclebin = false)
        {
            // File.Delete doesn't throw when the file is already gone.
            File.Delete(FilePath);
        }
    }
}
