/*
 * Wraps one archive entry as a media file. The name, reading and deletion go straight to the
 * entry, while the caption and the symbol are built from the full path that the owning folder
 * supplies when it creates the file.
 */
using System.IO;
using SyreVan.Grids.Storage.Common;
using SyreVan.IO;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media
{
    public class FileSystemMediaFile : IMediaFile
    {
        private readonly IArchiveEntry _archiveEntry;

        public string FullPath { get; }

        public string Name => _archiveEntry.Name;

        /// <summary>
        /// Drops both directory and extension from the full path, so ".../Pictures/beach.jpg" gives
        /// "beach".
        /// </summary>
        public string Caption => Path.GetFileNameWithoutExtension(FullPath);

        internal FileSystemMediaFile(IArchiveEntry archiveEntry, string fullPath)
        {
            _archiveEntry = archiveEntry;
            FullPath = fullPath;
        }

        public Stream Read()
        {
            return _archiveEntry.Read();
        }

        /// <summary>
        /// Each call builds a new FileSymbol from the full path rather than from the archive entry.
        /// </summary>
        public ISymbol GetSymbol()
        {
            return new FileSymbol(FullPath);
        }

        public void Delete()
        {
            _archiveEntry.Delete(false);
        }
    }
}
