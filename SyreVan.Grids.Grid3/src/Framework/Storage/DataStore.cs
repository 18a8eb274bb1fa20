/*
 * Maps each kind of archive content to a path under one root folder and opens those folders as
 * archives on disk. Content-type folders take their enum value's name in words: temporary kinds go
 * under Temp, user kinds under the user's FolderPath, and singletons under Settings unless listed.
 * The store also supplies the file operations the base class relies on, such as metadata, moves,
 * temporary folders, writability probes and folder watchers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Synchronisation.FolderWatcher;
using SyreVan.IO;

namespace SyreVan.Grids.Grid3.Framework.Storage
{
    /// <summary>
    /// The program's data over one data folder: each kind of content in a folder named after it (Locales, Users,
    /// Symbols, Temp...), each user's content in the user's own folder (Users/&lt;user&gt;/Grid Sets...), the
    /// computer's settings in Settings.
    /// </summary>
    public class DataStore(string root, IContentEncrypter contentEncrypter) : DataStoreBase(contentEncrypter)
    {
        // Set before the base constructor, which opens the symbol and module collections.
        private readonly string _root = Path.GetFullPath(root);
        /// <summary>
        /// Used to build the per-file encrypter for grid set files in
        /// CreateFileSystemArchiveCollection.
        /// </summary>
        private readonly IContentEncrypter _contentEncrypter = contentEncrypter;

        protected override bool IsInGrid3Folder(string path)
        {
            // A null or empty path is outside. Other paths are made full, so a relative one
            // resolves against the current directory, and then compared to the root by ordinal
            // prefix.
            return !string.IsNullOrEmpty(path) && Path.GetFullPath(path).StartsWith(_root, StringComparison.Ordinal);
        }

        /// <summary>
        /// Does nothing if the folder exists, and creates any missing parent folders.
        /// </summary>
        protected override void EnsureDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        public override IArchiveCollection CreateZipFilesArchiveCollection(Func<string, IContentEncrypter> contentEncrypterCallback, string path, string[] extensions)
        {
            return new ZipFilesArchiveCollection(contentEncrypterCallback, path, extensions);
        }

        protected override IArchiveCollection CreateFileSystemArchiveCollection(IContentEncrypter contentEncrypter, string path)
        {
            // Grid set file names in the folder go to a zip collection limited to the two grid set
            // extensions. Each file gets its encrypter from GridSet.GetContentEncrypterFunc over
            // this store's encrypter.
            return new FolderArchiveCollection(contentEncrypter, path, CreateZipFilesArchiveCollection(GridSet.GetContentEncrypterFunc(_contentEncrypter), path, new[] { GridSet.UnencryptedFileExtension, GridSet.EncryptedFileExtension }));
        }

        public override IArchiveFolder GetFolder(string path, bool resolvePlaceholders, ArchiveMode archiveMode = ArchiveMode.Create)
        {
            // A folder of the data folder opened to create (the default) is created when missing, and what it holds is read
            // (settings load from it) and written, as each file is saved.
            if (archiveMode == ArchiveMode.Create)
            {
                Directory.CreateDirectory(path);
                archiveMode = ArchiveMode.AutoDetect;
            }
            // Any mode other than Create is passed on as it is, and then no folder is created.
            return new FileSystemArchiveFolder(path, archiveMode);
        }

        public override string GetPath(ArchiveContentType archiveContentType)
        {
            switch (archiveContentType)
            {
                case ArchiveContentType.Locales:
                    return Path.Combine(_root, "Locales");
                case ArchiveContentType.Grid3:
                case ArchiveContentType.FileSystem:
                    return _root;
                case ArchiveContentType.GridSet:
                    // The grid sets of the current user, so GridApp.User must already be set.
                    return GetPath(ArchiveUserContentType.GridSet, GridApp.User);
                case ArchiveContentType.TempGridSets:
                case ArchiveContentType.TempAccessories:
                case ArchiveContentType.MessageVocalizationTemp:
                case ArchiveContentType.UserBackup:
                    // These sit under Temp, with any "Temp " taken out of the folder name so it is
                    // not repeated.
                    return Path.Combine(_root, "Temp", FolderName(archiveContentType).Replace("Temp ", string.Empty));
                default:
                    return Path.Combine(_root, FolderName(archiveContentType));
            }
        }

        protected override string GetPath(ArchiveSingletonType archiveSingletonType)
        {
            switch (archiveSingletonType)
            {
                case ArchiveSingletonType.InstallFolder:
                    // The program's own folder, not the data root.
                    return AppContext.BaseDirectory;
                case ArchiveSingletonType.LocalGridSets:
                    // The same folder as the GridSets content type.
                    return GetPath(ArchiveContentType.GridSets);
                case ArchiveSingletonType.Calibrations:
                    return Path.Combine(_root, "Calibrations");
                default:
                    // Every singleton not listed above shares the Settings folder.
                    return Path.Combine(_root, "Settings");
            }
        }

        protected override string GetPath(ArchiveUserContentType userArchiveContentType, UserViewModelBase user)
        {
            // Contacts and messages have fixed folder names; other kinds are named after their
            // enum value.
            string name = userArchiveContentType switch
            {
                ArchiveUserContentType.UserContacts => "Contacts",
                ArchiveUserContentType.UserMessages => "Messages",
                _ => FolderName(userArchiveContentType),
            };
            return Path.Combine(user.FolderPath, name);
        }

        // An enum value's first declared name (its later aliases may stand for it in ToString), in words.
        private static string FolderName(Enum value)
        {
            // First throws when no declared member has this value, for example a number cast to
            // the enum.
            return AddSpacesToSentence(value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static).First(f => f.GetValue(null).Equals(value)).Name);
        }

        public override IFolderWatcher CreateFolderWatcher(IArchiveFolder folder)
        {
            // The watcher creates the folder if it is missing.
            return new FolderWatcher(folder.FullName);
        }

        public override void MoveFile(string sourceFileName, string destinationFileName)
        {
            // An existing destination file is overwritten.
            File.Move(sourceFileName, destinationFileName, true);
        }

        public override FileMetadata GetMetadata(string path, out DateTime dateCreated)
        {
            var file = new FileInfo(path);
            // For a missing file, dateCreated is the default DateTime and the result is null.
            dateCreated = file.Exists ? file.CreationTimeUtc : default;
            return file.Exists ? new FileMetadata { Path = path, Size = file.Length, UtcDateModified = file.LastWriteTimeUtc } : null;
        }

        public override ITempDirectory CreateTempDirectory()
        {
            // The name is a new GUID as 32 hex digits, so each call gets a folder of its own.
            return new TempDirectory(Path.Combine(GetPath(ArchiveContentType.Temp), Guid.NewGuid().ToString("N")));
        }

        public override bool IsDirectoryWriteable(string path)
        {
            // Tries to create the folder and then to write and delete an empty file with a random
            // name. Only IO and access errors give false; any other exception propagates.
            try
            {
                Directory.CreateDirectory(path);
                string probe = Path.Combine(path, Guid.NewGuid().ToString("N") + ".tmp");
                File.WriteAllBytes(probe, Array.Empty<byte>());
                File.Delete(probe);
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// The archives of a folder on disk: its folders, and the grid set files in it (such as the temporary copies of
        /// grid sets), which open as zip archives.
        /// </summary>
        private sealed class FolderArchiveCollection(IContentEncrypter contentEncrypter, string path, IArchiveCollection gridSets) : IArchiveCollection
        {
            /// <summary>
            /// Names that are not grid set files are handled as folders.
            /// </summary>
            private readonly FileSystemArchiveCollection _folders = new FileSystemArchiveCollection(contentEncrypter, path);

            private IArchiveCollection For(string name) => GridSet.IsGridSetFileName(name) ? gridSets : _folders;

            /// <summary>
            /// Folders are listed first, then grid set files, in one list.
            /// </summary>
            public IEnumerable<string> GetNames() => _folders.GetNames().Concat(gridSets.GetNames()).ToList();

            public IArchiveFolder OpenArchive(string name, ArchiveMode archiveMode = ArchiveMode.AutoDetect) => For(name).OpenArchive(name, archiveMode);

            public IArchiveFolder CreateArchive(string name) => For(name).CreateArchive(name);

            public void DeleteArchive(string name, bool moveToRecyclebin = false) => For(name).DeleteArchive(name, moveToRecyclebin);
        }

        /// <summary>A folder of its own under the data's Temp folder, deleted with its content when disposed.</summary>
        private sealed class TempDirectory : ITempDirectory
        {
            public TempDirectory(string path)
            {
                DirectoryPath = path;
                Directory.CreateDirectory(path);
            }

            public string DirectoryPath { get; }

            public void Dispose()
            {
                try
                {
                    // Deletes everything inside. Only an IOException is logged; any other failure
                    // propagates from Dispose.
                    Directory.Delete(DirectoryPath, true);
                }
                catch (IOException e)
                {
                    Logger.Instance.Warn($"Failed to delete temporary folder '{DirectoryPath}': {e.Message}");
                }
            }
        }
    }
}
