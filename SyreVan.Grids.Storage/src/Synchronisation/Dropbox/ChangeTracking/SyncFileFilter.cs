/*
 * Decides which relative paths take part in syncing, and both change trackers use these rules.
 * Gridset, gridsetx and info files directly inside "Grid Sets" are always included. Mp3, zip and
 * zipx files in a folder whose name ends in "recordings" are included only for users who are not
 * remote users. GetEntriesRecursive applies the same test while walking an archive folder tree.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dropbox.Api.Files;
using SyreVan.IO;
using SyreVan.Grids.Storage.Grid3.Explorer;
namespace SyreVan.Grids.Storage.Synchronisation.Dropbox.ChangeTracking
{
    public static class SyncFileFilter
    {
        /// <summary>
        /// The name of the folder used by GRID3 that contains user's gridset files.
        /// </summary>
        public const string GridSetFolderName = "Grid Sets";

        /// <summary>
        /// Walks the tree lazily and depth-first, listing a folder's own files before its
        /// subfolders. Every subfolder is visited; only files are filtered. FullName must be a
        /// relative path for Include to match.
        /// </summary>
        public static IEnumerable<IArchiveEntry> GetEntriesRecursive(IArchiveFolder folder, UserViewModelBase user)
        {
            foreach (IArchiveEntry fileEntry in folder.GetEntries(false).Where(x => Include(x.FullName, user)))
            {
                yield return fileEntry;
            }

            foreach (IArchiveFolder subFolder in folder.GetFolders())
            {
                foreach (IArchiveEntry entry in GetEntriesRecursive(subFolder, user))
                {
                    yield return entry;
                }
            }
        }
        /// <summary>
        /// Determines whether the specified file path should be included within storage/sync operations, e.g. for the upload queue, monitoring remote changes etc.
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public static bool Include(string fileName, UserViewModelBase user)
        {
            if (IsGridSet(fileName))
            {
                return true;
            }

            // Remote users receive gridset files only.
            return !user.IsRemoteUser && IsRecording(fileName);
        }

        public static bool IsRecording(string fileName)
        {
            // GetDirectoryName returns an empty string for a bare file name, and that fails both
            // directory tests below.
            string directory = Path.GetDirectoryName(fileName);
            string fileExtension = Path.GetExtension(fileName);

            if (directory == null || fileExtension == null)
            {
                return false;
            }

            // EndsWith matches any folder name ending in "recordings". For example, both
            // "A/recordings/x.mp3" and "A/myrecordings/x.MP3" pass.
            return directory.EndsWith("recordings", System.StringComparison.OrdinalIgnoreCase) && new[] { ".mp3", ".zipx", ".zip" }
            .Any(x => string.Equals(fileExtension, x, System.StringComparison.OrdinalIgnoreCase));
        }

        public static bool IsGridSet(string fileName)
        {
            string directory = Path.GetDirectoryName(fileName);
            string fileExtension = Path.GetExtension(fileName);

            if (directory == null || fileExtension == null)
            {
                return false;
            }
            // The directory must equal "Grid Sets" exactly, so "Grid Sets/a.gridset" passes but
            // "Grid Sets/sub/a.gridset" does not.
            return string.Equals(directory, GridSetFolderName, System.StringComparison.OrdinalIgnoreCase) && IsGridSetExtension(fileExtension);
        }

        public static bool IsGridSetExtension(string fileExtension)
        {
            var fileExtensionValue = fileExtension.ToLowerInvariant();
            return fileExtensionValue == ".gridset" || fileExtensionValue == ".gridsetx" || fileExtensionValue == ".info";
        }

        public static FileType GetFileType(string fileName)
        {
            if (IsGridSet(fileName))
            {
                return FileType.Gridset;
            }

            return FileType.Any;
        }

        /// <summary>
        /// Compares only the file name, ignoring case.
        /// </summary>
        public static bool IsGridSetInfo(this global::Dropbox.Api.Files.FileMetadata fileData) => string.Compare(Path.GetFileName(fileData.PathDisplay), "GridSetsInfo.info", System.StringComparison.OrdinalIgnoreCase) == 0;
    }
}
