/*
 * Implements archive-folder navigation over any flat list of zip-like entries addressed by
 * '/'-separated full names. A derived class supplies listing, name, lookup and entry wrapping,
 * plus the write and rename primitives. This base filters those entries by its internal path to
 * find direct or nested entries and immediate subfolders. Paths given by callers are made relative
 * to the folder with GetFullPath. Name and prefix comparisons ignore case, and WriteEntry and
 * CopyEntry route through WriteEncryptedEntry, so encryption is left to the derived class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SyreVan.IO.Compression
{
    /// <summary>
    /// A folder within a compressed archive whose entries are of type <typeparamref name="T"/>. The
    /// root folder has the internal path ""; a subfolder's internal path is its path from the root
    /// with '/' separators and a closing '/'. A subfolder shares its root's name and stream.
    /// </summary>
    public abstract class CompressedArchiveFolderBase<T> : IArchiveFolder where T : class
    {
        protected string _name;
        protected Stream _archiveStream;
        protected readonly string _internalPath;
        protected readonly CompressedArchiveFolderBase<T> _parent;

        /// <summary>
        /// Backslashes become '/' and a closing '/' is added, so "sub\dir" becomes "sub/dir/" while
        /// the root stays "".
        /// </summary>
        protected CompressedArchiveFolderBase(string internalPath, ArchiveMode archiveMode, CompressedArchiveFolderBase<T> parent)
        {
            _internalPath = NormalisePath(internalPath);
            if (_internalPath.Length > 0 && !_internalPath.EndsWith("/", StringComparison.Ordinal))
                _internalPath += "/";
            ArchiveMode = archiveMode;
            _parent = parent;
            if (parent != null)
            {
                _name = parent._name;
                _archiveStream = parent._archiveStream;
            }
        }

        /// <summary>
        /// For "docs/img/" the name is "img"; for the root it is the archive's name.
        /// </summary>
        public virtual string Name => _internalPath.Length == 0 ? _name : _internalPath.TrimEnd('/').Split('/').Last();

        /// <summary>
        /// A subfolder's full name is its path inside the archive in platform separators, without
        /// the archive's name.
        /// </summary>
        public virtual string FullName => _internalPath.Length == 0 ? _name : ToPlatformPath(_internalPath.TrimEnd('/'));

        public ArchiveMode ArchiveMode { get; }

        protected abstract IArchiveFolder GetSubfolder(string name);

        protected abstract IEnumerable<T> GetZipEntries();

        protected abstract string GetZipEntryFullName(T zipEntry);

        protected abstract IArchiveEntry GetArchiveEntry(T zipEntry);

        /// <summary>The zip entry of that full path ('/' separators), or null.</summary>
        protected abstract T GetZipEntry(string fullName);

        public abstract Stream WriteEncryptedEntry(string path);

        public abstract void RenameEntry(string sourcePath, string destinationPath);

        public virtual IArchiveEntry GetEntry(string path)
        {
            // A null or empty path would otherwise resolve to the folder's own prefix, so no entry
            // is returned.
            if (string.IsNullOrEmpty(path))
                return null;
            T zipEntry = GetZipEntry(GetFullPath(path));
            return zipEntry == null ? null : GetArchiveEntry(zipEntry);
        }

        public virtual IEnumerable<IArchiveEntry> GetEntries(bool recursive = false)
        {
            return GetZipEntries()
                .Where(z =>
                {
                    string relative = GetRelativePath(z);
                    // Example for folder "docs/": "docs/a.txt" is kept, "docs/sub/b.txt" is kept
                    // only when recursive, "docs/" and "docs/sub/" are dropped as directory
                    // entries, and "other/c.txt" has no relative path.
                    return relative != null && relative.Length > 0 && !relative.EndsWith("/", StringComparison.Ordinal) && (recursive || relative.IndexOf('/') < 0);
                })
                .Select(GetArchiveEntry)
                .Where(e => e != null)
                .ToList();
        }

        public virtual IArchiveFolder GetFolder(string path)
        {
            // The trailing slash keeps "doc" from matching entries under "docs/".
            string fullPath = GetFullPath(path).TrimEnd('/') + "/";
            // Only in Read mode must the folder already hold an entry; other modes return it so it
            // can be written into.
            if (ArchiveMode == ArchiveMode.Read && !GetZipEntries().Any(z => NormalisePath(GetZipEntryFullName(z)).StartsWith(fullPath, StringComparison.OrdinalIgnoreCase)))
                return null;
            return GetSubfolder(fullPath);
        }

        public virtual IEnumerable<IArchiveFolder> GetFolders()
        {
            // Folders are implied by entry names. "a/x", "A/y" and "b/" yield "a" and "b", and
            // case-insensitive Distinct keeps the first spelling met.
            return GetZipEntries()
                .Select(GetRelativePath)
                .Where(r => r != null && r.IndexOf('/') > 0)
                .Select(r => r.Substring(0, r.IndexOf('/')))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .Select(f => GetSubfolder(_internalPath + f + "/"))
                .ToList();
        }

        public virtual void WriteEntry(Stream source, string path)
        {
            // Disposing the output is what lets the entry be stored, so the copy must finish
            // inside the using block.
            using (Stream output = WriteEncryptedEntry(path))
            {
                source.CopyTo(output);
            }
        }

        public virtual void CopyEntry(IArchiveEntry entry)
        {
            // The entry's full name is reused as a path relative to this folder, so the copy keeps
            // its subpath under this folder.
            using (Stream source = entry.Read())
            {
                WriteEntry(source, entry.FullName);
            }
        }

        public virtual void Dispose()
        {
        }

        /// <summary>The full path ('/' separators) of a path relative to this folder.</summary>
        protected string GetFullPath(string path)
        {
            // Leading slashes are trimmed so the path stays under this folder: "docs/" with
            // "\a\b.txt" gives "docs/a/b.txt".
            return _internalPath + NormalisePath(path).TrimStart('/');
        }

        protected static string NormalisePath(string path)
        {
            return (path ?? string.Empty).Replace('\\', '/');
        }

        protected static string ToPlatformPath(string path)
        {
            return path.Replace('/', Path.DirectorySeparatorChar);
        }

        private string GetRelativePath(T zipEntry)
        {
            string fullName = NormalisePath(GetZipEntryFullName(zipEntry));
            // The root's empty prefix matches every entry; an entry outside this folder yields
            // null.
            return fullName.StartsWith(_internalPath, StringComparison.OrdinalIgnoreCase) ? fullName.Substring(_internalPath.Length) : null;
        }
    }
}
