/*
 * Maps a grid to its thumbnail file in the file-system archive collection, laid out as
 * Thumbnails/<user folder>/<grid set>/<grid>/<grid guid>.jpg, and checks, loads, saves and prunes
 * thumbnails there. The private path helpers build that layout one segment at a time, and each
 * read or delete opens archives from GridApp.DataStore's file-system collection using those
 * relative paths. Loading and the grid set cleanup return early when GridApp.User is null, because
 * the user segment needs it. A missing folder or entry gives null or false rather than an error.
 * The two cleanup methods remove folders whose names no longer match stored grid sets or grids,
 * and remove stale images inside a grid folder.
 */
using System;
using System.IO;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridThumbnail.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.IO;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.Services
{
    public static class GridThumbnailStorage
    {
        /// <summary>
        /// Root segment of every path built here; paths are relative within the file-system archive
        /// collection.
        /// </summary>
        private const string ThumbnailFolderName = "Thumbnails";
        public const string ThumbnailFileExtension = ".jpg";

        /// <summary>
        /// Example: user folder "u1", grid set "Home", grid "Food" and guid "abc" give
        /// Thumbnails/u1/Home/Food/abc.jpg, joined with the platform separator.
        /// </summary>
        public static string GetFullGridThumbnailPath(this GridContainer grid)
        {
            return Path.Combine(grid.GetGridThumbnailPath(), grid.GetGridThumbnailFileName());
        }

        private static string GetGridThumbnailPath(this GridContainer grid)
        {
            return GetGridThumbnailPath(grid.GridSetName, grid.Name);
        }

        private static string GetGridThumbnailPath(this GridThumbnailInfo info)
        {
            return GetGridThumbnailPath(info.GridSetName, info.GridName);
        }

        private static string GetGridThumbnailPath(string gridSetName, string gridName)
        {
            return Path.Combine(GetGridSetThumbnailsPath(gridSetName), gridName);
        }

        private static string GetGridSetThumbnailsPath(string gridSetName)
        {
            return Path.Combine(GetUserThumbnailFolderPath(), gridSetName);
        }

        private static string GetUserThumbnailFolderPath()
        {
            // Reads GridApp.User.FolderName, so a user must be set before any path is built;
            // LoadThumbnail and CleanUpGridSetThumbnailFolders check this first.
            return Path.Combine(ThumbnailFolderName, GridApp.User.FolderName);
        }

        private static string GetGridThumbnailFileName(this GridContainer gridContainer)
        {
            // The file is keyed by the grid's guid, while the folder is keyed by the grid's name,
            // so renaming a grid moves the expected folder but keeps the file name.
            return gridContainer.GridGuid + ThumbnailFileExtension;
        }

        public static bool ThumbnailExists(this GridThumbnailInfo info)
        {
            return ThumbnailExists(info.GridSetName, info.GridName, info.GridGuid);
        }

        /// <summary>
        /// Returns false both when the grid's folder is missing (GetFolder yields null) and when
        /// the file is absent; both archive handles are released before returning.
        /// </summary>
        public static bool ThumbnailExists(string gridSetName, string gridName, string gridGuid)
        {
            using (var collectionFolder = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveContentType.FileSystem))
            {
                using (var thumbnailFolder = collectionFolder.GetFolder(GetGridThumbnailPath(gridSetName, gridName)))
                {
                    return thumbnailFolder?.GetEntry(gridGuid + ThumbnailFileExtension) != null;
                }
            }
        }

        public static DataSymbol LoadThumbnail(this GridThumbnailInfo info)
        {
            // Without a user no per-user path can be built, so there is nothing to load.
            if (GridApp.User == null)
            {
                return null;
            }

            // Uses the info's own ThumbnailFileName rather than deriving the name from its guid.
            return LoadThumbnail(info.GetGridThumbnailPath(), info.ThumbnailFileName);
        }

        public static DataSymbol LoadThumbnail(this GridContainer grid)
        {
            if (GridApp.User == null)
            {
                return null;
            }

            return LoadThumbnail(grid.GetGridThumbnailPath(), grid.GetGridThumbnailFileName());
        }

        public static DataSymbol LoadThumbnail(string gridThumbnailPath, string fileName)
        {
            // Checked again because this public overload can be called directly with a path.
            if (GridApp.User == null)
            {
                return null;
            }

            using (var collectionFolder = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveContentType.FileSystem))
            {
                using (var thumbnailFolder = collectionFolder.GetFolder(gridThumbnailPath))
                {
                    if (thumbnailFolder == null)
                    {
                        return null;
                    }

                    var fileEntry = thumbnailFolder.GetEntry(fileName);
                    if (fileEntry == null)
                    {
                        return null;
                    }

                    // Only IOException is caught, logged as a warning and turned into a null
                    // result; other exceptions from reading propagate to the caller.
                    try
                    {
                        using (var readStream = fileEntry.Read())
                        {
                            return new DataSymbol(readStream.ToBytes(), ThumbnailFileExtension);
                        }
                    }
                    catch (IOException e)
                    {
                        Logger.Instance.WarnFormat("Failed to load grid '{0}' thumbnail: {1}",
                            fileName,
                            e.Message);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The target comes from grid.ThumbnailPath, split into an archive folder and a file name;
        /// the folder archive is opened for modification, or created when OpenArchive returns null.
        /// An existing entry with that name is kept, so new data for the same name is ignored. Any
        /// failure is logged as a warning and not rethrown.
        /// </summary>
        public static void SaveThumbnail(ISupportsThumbnailGeneration grid, byte[] thumbnailData)
        {
            try
            {
                var collection = GridApp.DataStore.GetArchiveCollection(ArchiveContentType.FileSystem);

                var folderPath = Path.GetDirectoryName(grid.ThumbnailPath);
                var fileName = Path.GetFileName(grid.ThumbnailPath);

                using (var folder = collection.OpenArchive(folderPath, ArchiveMode.Modify) ?? collection.CreateArchive(folderPath))
                {
                    if (folder.GetEntry(fileName) != null)
                    {
                        return;
                    }

                    folder.WriteEntry(new MemoryStream(thumbnailData), fileName);
                }
            }
            catch (Exception e)
            {
                Logger.Instance.WarnFormat($"Failed to save thumbnail '{grid.ThumbnailPath}': {e}");
            }
        }

        /// <summary>
        /// Deletes each grid set folder under the user's thumbnail folder whose name
        /// GridSetItem.Matches finds in none of the user's grid sets, using a case-insensitive
        /// current-culture comparison.
        /// </summary>
        public static void CleanUpGridSetThumbnailFolders()
        {
            try
            {
                if (GridApp.User == null)
                {
                    return;
                }

                using (var collectionFolder = GridApp.DataStore.GetArchiveCollectionFolder(ArchiveContentType.FileSystem))
                {
                    using (var thumbnailFolder = collectionFolder.GetFolder(GetUserThumbnailFolderPath()))
                    {
                        if (thumbnailFolder == null)
                        {
                            return;
                        }

                        var gridsets = GridApp.UserGridSets.GetGridSets().ToList();

                        // Each folder handle is disposed as soon as its name is copied into a
                        // GridSetItem, and ToList runs this at once, so no folder handle stays
                        // open while archives are deleted below.
                        var gridsetNames = thumbnailFolder.GetFolders()
                                                          .Select(f =>
                                                                  {
                                                                      var gridSetItem = new GridSetItem(f.Name);
                                                                      f.Dispose();
                                                                      return gridSetItem;
                                                                  })
                                                          .ToList();

                        var collection = GridApp.DataStore.GetArchiveCollection(ArchiveContentType.FileSystem);

                        foreach (var name in gridsetNames
                            .Where(name => !gridsets.Any(g => g.Matches(name, StringComparison.CurrentCultureIgnoreCase))))
                        {
                            var folderPath = GetGridSetThumbnailsPath(name.Name);

                            // Folders are deleted one at a time by path; a failure is logged and
                            // the loop continues with the next folder.
                            try
                            {
                                collection.DeleteArchive(folderPath, false);
                            }
                            catch (Exception e)
                            {
                                Logger.Instance.ErrorFormat("Failed to delete {0}: {1}", folderPath, e);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failures outside the per-folder deletes, such as reading the grid sets, are
                // logged as errors and the method returns normally.
                Logger.Instance.ErrorFormat("Failed to clean up thumbnails - {0}", e);
            }
        }

        /// <summary>
        /// Prunes one grid set's thumbnails in two passes: first it deletes grid folders whose
        /// names match no grid in the set (exact, case-sensitive), then in each remaining folder it
        /// deletes files whose names do not start with that grid's guid. Returns at once when the
        /// grid set has no thumbnail archive.
        /// </summary>
        public static void CleanupThumbnails(GridSetViewModel gridSetViewModel)
        {
            var gridSetFolder = GetGridSetThumbnailsPath(gridSetViewModel.Name);
            var collection = GridApp.DataStore.GetArchiveCollection(ArchiveContentType.FileSystem);

            using (var gridSetArchiveFolder = collection.OpenArchive(gridSetFolder, ArchiveMode.Modify))
            {
                if (gridSetArchiveFolder == null)
                {
                    return;
                }

                var gridFolders = gridSetArchiveFolder.GetFolders().ToList();
                var gridNames = gridSetViewModel.StorageGridSet.Grids.Select(g => g.Name).ToList();

                var foldersToDelete = gridFolders.Where(f => !gridNames.Any(gn => gn.Equals(f.Name, StringComparison.Ordinal))).ToList();
                // The kept folders stay open for the second pass and are disposed at the end.
                gridFolders = gridFolders.Except(foldersToDelete).ToList();

                foreach (var thumbFolder in foldersToDelete)
                {
                    // The full name is read before Dispose so the archive can still be deleted by
                    // path afterwards.
                    var thumbFolderPath = thumbFolder.FullName;
                    thumbFolder.Dispose();
                    collection.DeleteArchive(thumbFolderPath, false);
                }

                // Example: folder Food holds abc.jpg and old.jpg, and grid Food has guid abc, so
                // old.jpg is deleted. A folder with a single entry is skipped, and so is one whose
                // grid has a blank guid. The query is lazy and runs in the loop below while the
                // folders are still open.
                var guidsToDelete = gridFolders.Select(x => new
                {
                    x.Name,
                    Items = x.GetEntries(false)
                })
                                               .Where(x => x.Items.Count() > 1)
                                               .Select(x => new
                                               {
                                                   x.Name,
                                                   x.Items,
                                                   Guid = gridSetViewModel.StorageGridSet.Grids.FirstOrDefault(gc => gc.Name == x.Name)?.GridGuid
                                               })
                                               .Where(x => !string.IsNullOrWhiteSpace(x.Guid))
                                               .SelectMany(x => x.Items.Where(i => !i.Name.StartsWith(x.Guid)));

                foreach (var fileToDelete in guidsToDelete)
                {
                    fileToDelete.Delete(false);
                }

                // Releases the folders kept from the first pass; the deleted folders were disposed
                // earlier.
                foreach (var gridFolder in gridFolders)
                {
                    gridFolder.Dispose();
                }
            }
        }
    }
}
