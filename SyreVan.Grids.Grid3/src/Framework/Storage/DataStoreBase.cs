/*
 * Base for an archive store in which subclasses supply paths, directory creation and the concrete
 * folder and collection types, while the base builds and caches archive collections.
 * GetArchiveCollection creates a collection on first request for a content type, or for a content
 * type and user, and returns the cached instance afterwards. CreateArchiveCollection picks the
 * kind of collection from the content type: grid sets wrapped in
 * InMemoryDeletableArchiveCollection, zip collections for remote, symbol and sound archives, and
 * plain file-system collections for the rest. The GetArchiveCollectionFolder overloads resolve
 * folders instead of collections and fall back to the current GridApp user when none is given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Synchronisation.FolderWatcher;
using SyreVan.IO;
using SyreVan.IO.Memory;
using SyreVan.Logging;

namespace SyreVan.Grids.Grid3.Framework.Storage
{
    public abstract class DataStoreBase : IDataStore
    {
        /// <summary>
        /// Lazily filled cache; Modules and Symbols are created in the constructor, other types on
        /// first request.
        /// </summary>
        private readonly Dictionary<ArchiveContentType, IArchiveCollection> _archiveCollections;
        /// <summary>
        /// Per-user cache keyed by the user object, each user holding its own lazily filled map of
        /// user content types.
        /// </summary>
        private readonly Dictionary<UserViewModelBase, Dictionary<ArchiveUserContentType, IArchiveCollection>> _userArchiveCollections;
        private readonly IContentEncrypter _contentEncrypter;

        protected DataStoreBase(IContentEncrypter contentEncrypter)
        {
            _contentEncrypter = contentEncrypter;
            _archiveCollections = new Dictionary<ArchiveContentType, IArchiveCollection>();
            _userArchiveCollections = new Dictionary<UserViewModelBase, Dictionary<ArchiveUserContentType, IArchiveCollection>>();

            // These calls reach the abstract GetPath, IsInGrid3Folder, EnsureDirectory and
            // collection factories before the derived constructor body runs, so overrides must not
            // depend on state set there.
            _archiveCollections[ArchiveContentType.Modules] = CreateArchiveCollection(ArchiveContentType.Modules);
            _archiveCollections[ArchiveContentType.Symbols] = CreateArchiveCollection(ArchiveContentType.Symbols);
        }

        protected abstract bool IsInGrid3Folder(string path);
        protected abstract void EnsureDirectory(string path);

        public abstract IArchiveCollection CreateZipFilesArchiveCollection(Func<string, IContentEncrypter> contentEncrypterCallback, string path, string[] extensions);
        protected abstract IArchiveCollection CreateFileSystemArchiveCollection(IContentEncrypter contentEncrypter, string path);
        public abstract IArchiveFolder GetFolder(string path, bool resolvePlaceholders, ArchiveMode archiveMode = ArchiveMode.Create);
        public abstract string GetPath(ArchiveContentType archiveContentType);
        protected abstract string GetPath(ArchiveSingletonType archiveSingletonType);
        protected abstract string GetPath(ArchiveUserContentType userArchiveContentType, UserViewModelBase user);
        public abstract IFolderWatcher CreateFolderWatcher(IArchiveFolder folder);
        public abstract void MoveFile(string sourceFileName, string destinationFileName);
        public abstract FileMetadata GetMetadata(string path, out DateTime dateCreated);
        public abstract ITempDirectory CreateTempDirectory();
        public abstract bool IsDirectoryWriteable(string path);

        public IArchiveCollection GetArchiveCollection(ArchiveContentType archiveContentType)
        {
            // Once created, a collection is returned for the life of this store, even if GetPath
            // would later give another path.
            if (!_archiveCollections.ContainsKey(archiveContentType))
            {
                _archiveCollections[archiveContentType] = CreateArchiveCollection(archiveContentType);
            }
            return _archiveCollections[archiveContentType];
        }

        public IArchiveCollection GetArchiveCollection(ArchiveUserContentType userArchiveContentType, UserViewModelBase user)
        {
            // A null user means the current GridApp user, so both forms of the call share one
            // cache entry.
            if (user == null)
                user = GridApp.User;

            if (!_userArchiveCollections.ContainsKey(user))
            {
                _userArchiveCollections[user] = new Dictionary<ArchiveUserContentType, IArchiveCollection>();
            }
            if (!_userArchiveCollections[user].ContainsKey(userArchiveContentType))
            {
                _userArchiveCollections[user][userArchiveContentType] = CreateUserArchiveCollection(userArchiveContentType, user);
            }
            return _userArchiveCollections[user][userArchiveContentType];
        }

        private IArchiveCollection CreateArchiveCollection(ArchiveContentType archiveContentType)
        {
            string folder = GetPath(archiveContentType);
            // The directory is created for paths inside the Grid3 folder and, wherever they are,
            // for RemoteFiles, GridSets and OnDemand; other paths outside it are left as found.
            if (IsInGrid3Folder(folder) || (archiveContentType == ArchiveContentType.RemoteFiles) || (archiveContentType == ArchiveContentType.GridSets) || (archiveContentType == ArchiveContentType.OnDemand))
            {
                EnsureDirectory(folder);
            }
            switch (archiveContentType)
            {
                case ArchiveContentType.GridSets:
                    return CreateGridSetArchiveCollection(folder, _contentEncrypter);
                case ArchiveContentType.OnDemand:
                case ArchiveContentType.Accounts:
                    // OnDemand and Accounts share the ".remote" extension and pass no encrypter
                    // callback.
                    return CreateZipFilesArchiveCollection(null, folder, new[] { ".remote" });
                case ArchiveContentType.Symbols:
                    return GetEncryptedArchiveCollectionOrDefault(archiveContentType, folder, ".symbols");
                case ArchiveContentType.Sounds:
                    return GetEncryptedArchiveCollectionOrDefault(archiveContentType, folder, ".sounds");
                default:
                    // Other types are not encrypted, so this ends in a plain file-system
                    // collection and the ".zip" extension is not passed on.
                    return GetEncryptedArchiveCollectionOrDefault(archiveContentType, folder, ".zip");
            }
        }

        private IArchiveCollection GetEncryptedArchiveCollectionOrDefault(ArchiveContentType archiveContentType, string folder, string fileExtension)
        {
            bool encrypted = IsEncrypted(archiveContentType);

            // The callback ignores the file name and gives the same encrypter for every file.
            return encrypted ? CreateZipFilesArchiveCollection(x => _contentEncrypter, folder, new string[] { fileExtension }) : CreateFileSystemArchiveCollection(null, folder);
        }

        private IArchiveCollection CreateUserArchiveCollection(ArchiveUserContentType userArchiveContentType, UserViewModelBase user)
        {
            string folder = GetPath(userArchiveContentType, user);
            // Unlike shared collections, user directories are always created.
            EnsureDirectory(folder);

            if (userArchiveContentType == ArchiveUserContentType.GridSets)
                return CreateGridSetArchiveCollection(folder, _contentEncrypter);

            return CreateFileSystemArchiveCollection(null, folder);
        }

        private IArchiveCollection CreateGridSetArchiveCollection(string folder, IContentEncrypter contentEncrypter)
        {
            // Collects .gridset and .gridsetx files, with the encrypter function taken from
            // GridSet.
            return new InMemoryDeletableArchiveCollection(CreateZipFilesArchiveCollection(SyreVan.Grids.Storage.Grid3.GridSet.GetContentEncrypterFunc(contentEncrypter), folder, new[] { ".gridset", ".gridsetx" }));
        }

        public IArchiveFolder GetArchiveCollectionFolder(ArchiveContentType archiveContentType)
        {
            string path = GetPath(archiveContentType);
            // An empty path for Periodicals or Logs gives a warning and an in-memory folder named
            // after the type; for other types, or a null path, GetFolder receives the path
            // unchanged.
            if (path == string.Empty)
            {
                if (archiveContentType == ArchiveContentType.Periodicals || archiveContentType == ArchiveContentType.Logs)
                {
                    Logger.Instance.WarnFormat("Failed to get folder {0}", archiveContentType);
                    return new MemoryArchiveFolder(archiveContentType.ToString(), null);
                }
            }
            return GetFolder(path, false);
        }

        public IArchiveFolder GetArchiveCollectionFolder(ArchiveLanguageContentType archiveContentType, UserViewModelBase user, string language)
        {
            if (user == null)
                user = GridApp.User;

            // The path is the user's folder, then the language, then the enum member's name, e.g.
            // <user folder>/fr/<member name>.
            return GetFolder(Path.Combine(user.FolderPath, language, archiveContentType.ToString()), false);
        }

        public IArchiveFolder GetArchiveCollectionFolder(ArchiveUserContentType userArchiveContentType, UserViewModelBase user)
        {
            if (user == null)
                user = GridApp.User;

            string path = GetPath(userArchiveContentType, user);
            // A null or empty path returns null instead of a folder.
            return string.IsNullOrEmpty(path) ? null : GetFolder(path, false);
        }

        public IArchiveFolder GetFolder(ArchiveSingletonType archiveSingletonType)
        {
            return GetFolder(GetPath(archiveSingletonType), false);
        }

        /// <summary>
        /// Inserts a space before each capital that does not already follow a space, e.g.
        /// "GridSets" gives "Grid Sets" and "ABC" gives "A B C"; the first character is copied as
        /// is, and null or whitespace input gives an empty string.
        /// </summary>
        protected static string AddSpacesToSentence(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return string.Empty;

            // Twice the length is always enough, as at most one space is added per character after
            // the first.
            StringBuilder stringBuilder = new StringBuilder(text.Length * 2);
            stringBuilder.Append(text[0]);
            for (int i = 1; i < text.Length; i++)
            {
                if (char.IsUpper(text[i]) && text[i - 1] != ' ')
                    stringBuilder.Append(' ');

                stringBuilder.Append(text[i]);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Only Symbols and Sounds are stored encrypted.
        /// </summary>
        private static bool IsEncrypted(ArchiveContentType archiveContentType)
        {
            return archiveContentType == ArchiveContentType.Symbols || archiveContentType == ArchiveContentType.Sounds;
        }
    }
}
