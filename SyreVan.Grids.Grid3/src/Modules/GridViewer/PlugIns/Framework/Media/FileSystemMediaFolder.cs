/*
 * Presents an archive folder as a browsable media folder whose file list is filtered by extension
 * and naturally sorted. The file list is rebuilt eagerly by Refresh, which the constructor calls,
 * while subfolders are built lazily on first access. Empty branches are pruned from the subfolder
 * list. Each folder disposes its archive folder and every cached subfolder, so disposing the root
 * tears down the whole tree that has been built so far.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SyreVan.Grids.Storage.Utils;
using SyreVan.IO;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media
{
    public class FileSystemMediaFolder : IMediaFolder, IDisposable
    {
        private readonly string[] _fileExtensions;
        private readonly CompareInfo _compareInfo;
        private readonly IArchiveFolder _folder;
        /// <summary>
        /// Null until SubFolders is first read, and reset to null by Refresh(true) so that the next
        /// read rebuilds it.
        /// </summary>
        private List<FileSystemMediaFolder> _subFolders;

        public string Name => _folder.Name;

        public IMediaFolder Parent { get; }

        /// <summary>
        /// Child folders share this folder's extension list and comparer and point back to it as
        /// Parent.
        /// </summary>
        public IReadOnlyList<IMediaFolder> SubFolders
        {
            get
            {
                if (_subFolders == null)
                {
                    _subFolders = _folder.GetFolders().Select(f => new FileSystemMediaFolder(f, this, _fileExtensions, _compareInfo)).ToList();
                    // Reading f.SubFolders recurses, so the first access walks every descendant. A
                    // child is dropped and disposed only when it has no files and no surviving
                    // subfolders, which prunes any branch that holds no matching file at any
                    // depth.
                    foreach (var folder in _subFolders.Where(f => !f.Files.Any() && !f.SubFolders.Any()).ToList())
                    {
                        _subFolders.Remove(folder);
                        folder.Dispose();
                    }
                }

                return _subFolders;
            }
        }

        public IReadOnlyList<IMediaFile> Files { get; private set; }

        internal FileSystemMediaFolder(IArchiveFolder folder, FileSystemMediaFolder parent, IEnumerable<string> fileExtensions, CompareInfo compareInfo)
        {
            _folder = folder;
            Parent = parent;
            _fileExtensions = fileExtensions.ToArray();
            _compareInfo = compareInfo;
            // Runs in the constructor, so Files is set from the moment the folder exists.
            Refresh(false);
        }

        public void Refresh(bool includeSubfolders)
        {
            // When subfolders are included, the cached children are disposed and the cache is
            // cleared, so the next SubFolders read re-scans the archive.
            if (includeSubfolders)
            {
                if (_subFolders != null)
                {
                    foreach (var folder in _subFolders)
                    {
                        folder.Dispose();
                    }
                }

                _subFolders = null;
            }

            IEnumerable<IArchiveEntry> entries = _folder.GetEntries(false);
            // An empty extension list means no filtering, and every entry becomes a file.
            if (_fileExtensions.Any())
            {
                // The extension keeps its dot and is lowercased, so "IMG.JPG" is tested as ".jpg".
                // A file matches only if the configured list holds exactly that form.
                entries = entries.Where(e => _fileExtensions.Contains(Path.GetExtension(e.Name).ToLowerInvariant()));
            }

            var files = entries.Select(e => new FileSystemMediaFile(e, Path.Combine(_folder.FullName, e.Name)));

            // With no CompareInfo the comparer is null, and OrderBy falls back to the default
            // string comparer instead of natural ordering.
            var comparer = _compareInfo == null ? null : new NaturalStringComparer(_compareInfo.Compare);
            // Sorting uses the name without its extension, so with natural ordering "photo2" comes
            // before "photo10". ToList materialises the list, so the file objects are created once
            // for each refresh.
            Files = files.OrderBy(x => Path.GetFileNameWithoutExtension(x.FullPath), comparer).ToList();
        }

        public void Dispose()
        {
            _folder.Dispose();
            if (_subFolders != null)
            {
                foreach (var folder in _subFolders)
                {
                    folder.Dispose();
                }
            }
        }
    }
}
