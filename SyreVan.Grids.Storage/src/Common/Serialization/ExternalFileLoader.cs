/*
 * Opens files from an archive folder obtained through a delegate and wraps them as FileData,
 * either read now or reopened on demand. OpenFile returns null for any unavailable file, while
 * OpenFileOrThrow, used by the deferred path, raises InvalidOperationException naming which check
 * failed.
 */
using System;
using System.IO;
using SyreVan.IO;

namespace SyreVan.Grids.Storage.Common.Serialization
{
    public class ExternalFileLoader
    {
        private readonly bool _forceLoad;
        private readonly Func<IArchiveFolder> _archiveFolder;
        /// <summary>
        /// The delegate runs on every access, so the folder seen can differ between calls.
        /// </summary>
        public IArchiveFolder ArchiveFolder => _archiveFolder.Invoke();

        public ExternalFileLoader(Func<IArchiveFolder> archiveFolder, bool forceLoad = false)
        {
            _archiveFolder = archiveFolder;
            _forceLoad = forceLoad;
        }

        internal Stream OpenFile(string fullPath)
        {
            // A folder in Create mode yields null, the same as no folder at all.
            if (ArchiveFolder == null || ArchiveFolder.ArchiveMode == ArchiveMode.Create)
            {
                return null;
            }

            // Paths may use '/', which is converted to the platform separator before the entry
            // lookup.
            return ArchiveFolder.GetEntry(fullPath.Replace('/', Path.DirectorySeparatorChar)) ?.Read();
        }

        private Stream OpenFileOrThrow(string fullPath)
        {
            if (ArchiveFolder == null)
            {
                throw new InvalidOperationException($"File at path '{fullPath}' could not be opened. ArchiveFolder is null.");
            }

            if (ArchiveFolder.ArchiveMode == ArchiveMode.Create)
            {
                throw new InvalidOperationException($"File at path '{fullPath}' could not be opened. ArchiveMode is Create.");
            }

            return (ArchiveFolder.GetEntry(fullPath.Replace('/', Path.DirectorySeparatorChar)) ?? throw new InvalidOperationException($"File at path '{fullPath}' could not be opened. No such entry.")).Read() ?? throw new InvalidOperationException($"File at path '{fullPath}' could not be read. Stream is null.");
        }

        public FileData Load(string fullPath, string fileNameSuffix)
        {
            using (var stream = OpenFile(fullPath))
            {
                if (stream == null)
                {
                    return null;
                }

                // With force loading the open stream goes to FileData.FromStream before the using
                // block disposes it; otherwise the stream opened here serves only as an existence
                // check, and FileData gets a function that reopens the file later and throws if it
                // is no longer readable.
                return _forceLoad ? FileData.FromStream(fileNameSuffix, stream, false) : FileData.FromStreamFunc(fileNameSuffix, () => OpenFileOrThrow(fullPath), fullPath);
            }
        }
    }
}
