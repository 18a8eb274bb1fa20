/*
 * Contract for locating storage: archive collections and folders chosen by the content-type enums,
 * optionally for a user or language, plus file moves, metadata, temp directories, folder watchers
 * and a writability check.
 */
using SyreVan.IO;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Synchronisation.FolderWatcher;

namespace SyreVan.Grids.Storage
{
    public interface IDataStore
    {
        IArchiveCollection GetArchiveCollection(ArchiveContentType archiveContentType);
        IArchiveCollection GetArchiveCollection(ArchiveUserContentType userArchiveContentType, UserViewModelBase user);
        /// <summary>
        /// Takes a callback that maps a string to an IContentEncrypter, with a path and file
        /// extensions.
        /// </summary>
        IArchiveCollection CreateZipFilesArchiveCollection(System.Func<string, IContentEncrypter> contentEncrypterCallback, string path, string[] extensions);
        IArchiveFolder GetArchiveCollectionFolder(ArchiveLanguageContentType archiveContentType, UserViewModelBase user, string language);
        /// <summary>
        /// The user is optional here, unlike in the user-content overload of GetArchiveCollection.
        /// </summary>
        IArchiveFolder GetArchiveCollectionFolder(ArchiveUserContentType archiveContentType, UserViewModelBase user = null);
        IArchiveFolder GetArchiveCollectionFolder(ArchiveContentType archiveContentType);
        IArchiveFolder GetFolder(ArchiveSingletonType archiveSingletonType);
        IArchiveFolder GetFolder(string path, bool resolvePlaceholders = false, ArchiveMode archiveMode = ArchiveMode.AutoDetect);
        string GetPath(ArchiveContentType archiveContentType);
        IFolderWatcher CreateFolderWatcher(IArchiveFolder folder);

        void MoveFile(string sourceFileName, string destinationFileName);
        /// <summary>
        /// Returns the metadata and passes the creation date back through the out parameter.
        /// </summary>
        FileMetadata GetMetadata(string fileName, out System.DateTime dateCreated);

        ITempDirectory CreateTempDirectory();

        bool IsDirectoryWriteable(string path);
    }
}
