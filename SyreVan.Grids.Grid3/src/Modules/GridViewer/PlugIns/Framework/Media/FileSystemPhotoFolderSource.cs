/*
 * Photo folder source over the data store's image collection. It takes its extension filter from
 * the picture types of the sound import service. GetFolder opens the collection and returns either
 * the whole collection or its "Camera" or "Attachments" subfolder. SavePhoto writes photo bytes
 * into one of those two subfolders under a name that is made unique within it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.IO;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Media
{
    public class FileSystemPhotoFolderSource : FileSystemMediaFolderSource, IPhotoFolderSource
    {
        private const string SnapshotsFolderName = "Camera";
        private const string AttachmentsFolderName = "Attachments";

        /// <summary>
        /// The extension filter flattens every extension of every picture file type into one array.
        /// </summary>
        public FileSystemPhotoFolderSource(CompareInfo compareInfo)
            : base(SyreVan.Grids.Storage.Services.ServiceProvider.CreateService<ISoundImportService>().PictureFileExtensions.SelectMany(x => x.Extensions).ToArray(), compareInfo)
        {
        }

        public IMediaFolder GetFolder(KnownPhotoFolder folder)
        {
            IArchiveFolder myPicturesArchiveFolder;
            try
            {
                // A failure to open the image collection is logged and yields null rather than an
                // exception.
                myPicturesArchiveFolder = GetMyPicturesArchiveFolder();
            }
            catch (Exception e)
            {
                Logger.Instance.WarnFormat("Failed to open My Pictures: {0}", e);
                return null;
            }

            switch (folder)
            {
                case KnownPhotoFolder.MyPictures:
                    return GetFolder(myPicturesArchiveFolder);
                case KnownPhotoFolder.Snapshots:
                case KnownPhotoFolder.Attachments:
                    // Every direct subfolder is opened here, so those that are not needed are
                    // disposed straight away.
                    var allSubFolders = myPicturesArchiveFolder.GetFolders().ToList();
                    var subFolderName = folder == KnownPhotoFolder.Snapshots ? SnapshotsFolderName : AttachmentsFolderName;
                    // Matching is by exact, case-sensitive name. SingleOrDefault yields null when
                    // no folder matches and throws when two folders do.
                    var subFolder = allSubFolders.SingleOrDefault(x => x.Name == subFolderName);
                    foreach (var otherFolder in allSubFolders.Except(new[] { subFolder }))
                    {
                        otherFolder.Dispose();
                    }

                    // When the named subfolder is missing, the whole image collection is returned
                    // instead.
                    return GetFolder(subFolder ?? myPicturesArchiveFolder);
            }

            // Reached only for enum values that none of the cases handle.
            return null;
        }

        /// <summary>
        /// Only Snapshots and Attachments are accepted. Any other value, including MyPictures,
        /// throws ArgumentOutOfRangeException before anything is written.
        /// </summary>
        public void SavePhoto(KnownPhotoFolder folder, FileData photo)
        {
            using var pictures = GetMyPicturesArchiveFolder();
            var fileName = photo.FileName;
            string subFolderName;
            switch (folder)
            {
                case KnownPhotoFolder.Snapshots:
                case KnownPhotoFolder.Attachments:
                    subFolderName = folder == KnownPhotoFolder.Snapshots ? SnapshotsFolderName : AttachmentsFolderName;
                    // The subfolder may not exist yet. In that case the name is not deduplicated,
                    // and the write below still targets that subfolder path.
                    var subFolder = pictures.GetFolder(subFolderName);
                    if (subFolder != null)
                    {
                        // The base name is made unique against the entries already in the
                        // subfolder, compared without extensions, and the original extension is
                        // then put back on.
                        fileName = CollectionHelper.GetUniqueItemName(Path.GetFileNameWithoutExtension(fileName), false, subFolder.GetEntries(false), e => Path.GetFileNameWithoutExtension(e.Name));
                        fileName = Path.ChangeExtension(fileName, Path.GetExtension(photo.FileName));
                    }

                    subFolder?.Dispose();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(folder));
            }

            // The entry is written relative to the image collection, at "Camera/<name>" or
            // "Attachments/<name>".
            using var stream = new MemoryStream(photo.Data);
            pictures.WriteEntry(stream, Path.Combine(subFolderName, fileName));
        }

        private IArchiveFolder GetMyPicturesArchiveFolder()
        {
            return GridApp.DataStore.GetArchiveCollectionFolder(ArchiveContentType.Images);
        }
    }
}
