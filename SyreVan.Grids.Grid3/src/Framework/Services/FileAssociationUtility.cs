/*
 * Copies a grid set file from a given path into the current user's grid set archive under a new
 * unique name, unless that path is already one of the user's grid sets. ImportGridSet reports the
 * outcome as a FileImportResult holding a file name and a status. The copy goes through
 * GridSetPersister.TryWriteEntryWithRetry, so IO failures are retried before the general catch
 * logs them.
 */
using System;
using System.IO;
using System.Linq;

namespace SyreVan.Grids.Grid3.Framework.Services
{
    public static class FileAssociationUtility
    {
        public static FileImportResult ImportGridSet(string filePath)
        {
            // Without a selected user nothing is read, and the result carries the bare file name.
            if (GridApp.User == null)
            {
                return new FileImportResult(Path.GetFileName(filePath), FileImportStatus.FailedNoUserSelected);
            }

            try
            {
                // A path already among the user's grid sets (compared ignoring case) skips the
                // copy and falls through to the Failed result.
                if (!GridApp.UserGridSets.GetFullGridSetPaths().Contains(filePath, StringComparer.OrdinalIgnoreCase))
                {
                    var sourceEntry = GridApp.DataStore.GetFolder(Path.GetDirectoryName(filePath)).GetEntry(Path.GetFileName(filePath));

                    // The extension is kept, and only the base name is passed to
                    // GetNewGridSetName.
                    var fileName = GridApp.UserGridSets.GetNewGridSetName(Path.GetFileNameWithoutExtension(filePath), false) + Path.GetExtension(filePath);

                    using (var sourceStream = sourceEntry.Read())
                    {
                        GridSetPersister.TryWriteEntryWithRetry(GridApp.UserGridSets.ArchiveFolder, fileName, sourceStream);
                    }

                    return new FileImportResult(fileName, FileImportStatus.Success);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.ErrorFormat("Failed to import grid set: {0}", ex);
            }

            return new FileImportResult(Path.GetFileName(filePath), FileImportStatus.Failed);
        }
    }

    public sealed class FileImportResult
    {
        public string FileName { get; }
        public FileImportStatus Status { get; }

        public FileImportResult(string fileName, FileImportStatus status)
        {
            this.FileName = fileName;
            this.Status = status;
        }
    }
}
