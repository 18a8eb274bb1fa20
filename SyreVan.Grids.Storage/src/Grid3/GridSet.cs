/*
 * A grid set stored in an archive folder. Its settings, auto-replacements, cell styles and web
 * browser extensions are typed files that the base container reads and writes by key. Grid
 * containers are found from the subfolders of "Grids" when an existing archive is opened, and
 * Create builds a new set with one start grid. Whether a set is encrypted follows from the
 * extension of its Name, which decides its file extension info and the name it should switch to.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Grid3.AutoReplacements;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.GridSetSettings;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Storage.Grid3.WebBrowser;
using SyreVan.Grids.Storage.PlugIns.Speech;
using SyreVan.IO;
using SyreVan.IO.Compression;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3
{
    public class GridSet : StorageContainerBase
    {
        /// <summary>Writes the grid set's changed files to its archive.</summary>
        public void Save() => StorageContainerPersister.Save(this);

        /// <summary>
        /// Create stamps new sets with this value, and IsNewerGridSetFileFormat compares stored
        /// settings against it.
        /// </summary>
        public const int CurrentGridSetFileFormatVersion = 1;
        public const string UnencryptedFileExtension = ".gridset";
        public const string EncryptedFileExtension = ".gridsetx";
        /// <summary>
        /// The keys are the exact-case constants, so callers go through FileExtension or
        /// GetFileExtensionInfo. Those map any extension to one of the two keys, defaulting to the
        /// unencrypted one.
        /// </summary>
        private static readonly Dictionary<string, FileExtensionInfo> _fileExtensions = new Dictionary<string, FileExtensionInfo> { { UnencryptedFileExtension, new FileExtensionInfo(UnencryptedFileExtension, StringTranslator.T("Grid 3 grid set", "Add Grid Set Window")) }, { EncryptedFileExtension, new FileExtensionInfo(EncryptedFileExtension, StringTranslator.T("Encrypted Grid 3 grid set", "Add Grid Set Window")) } };
        /// <summary>
        /// "Settings" and "0" are joined with no separator, so on Windows the path is
        /// "Settings0\settings.xml". The separator is the platform's, fixed when the type is
        /// initialised.
        /// </summary>
        public static readonly IStorageContainerKey SettingsKey = new SerializableFileKey<GridSetSettings.GridSetSettings>(string.Format("{0}{1}{2}", "Settings", "0", System.IO.Path.DirectorySeparatorChar + "settings.xml"));
        /// <summary>
        /// The same "Settings0" folder, with the auto-replacements file in its own subfolder. The
        /// keys for styles and web browser extensions below follow the same pattern.
        /// </summary>
        private static readonly IStorageContainerKey AutoReplacementsKey = new SerializableFileKey<AutoReplacementSettings>(string.Format("{0}{1}{2}", "Settings", "0", System.IO.Path.DirectorySeparatorChar + "AutoReplacements" + System.IO.Path.DirectorySeparatorChar + "autoreplacements.xml"));
        private static readonly IStorageContainerKey CellStylesKey = new SerializableFileKey<StyleData>(string.Format("{0}{1}{2}", "Settings", "0", System.IO.Path.DirectorySeparatorChar + "Styles" + System.IO.Path.DirectorySeparatorChar + "styles.xml"));
        private static readonly IStorageContainerKey WebBrowserExtensionsKey = new SerializableFileKey<WebBrowserExtensions>(string.Format("{0}{1}{2}", "Settings", "0", System.IO.Path.DirectorySeparatorChar + "WebBrowser" + System.IO.Path.DirectorySeparatorChar + "webbrowserextensions.xml"));

        /// <summary>
        /// Each read returns a new symbol instance.
        /// </summary>
        public static ISymbol DefaultGridSetSymbol
        {
            get => new LibrarySymbol("[GRID3X]apps.wmf");
        }
        public static FileData DefaultGridSetDocumentation
        {
            // An empty PDF, created anew on every read.
            get => FileData.FromBytes(".pdf", new byte[0], dispose: false);
        }
        public static SyreVan.Common.Color DefaultThumbnailBackgroundColor
        {
            get => SyreVan.Common.Colors.DarkGray;
        }
        public static bool IsGridSetFileName(string path)
        {
            var extension = System.IO.Path.GetExtension(path);

            // The comparison ignores case, so "A.GRIDSETX" matches. "a.gridset.bak" does not,
            // because only the last extension, ".bak", is checked.
            return string.Equals(extension, UnencryptedFileExtension, StringComparison.OrdinalIgnoreCase) || string.Equals(extension, EncryptedFileExtension, StringComparison.OrdinalIgnoreCase);
        }

        public static GridSet Create(IArchiveFolder archiveFolder, string language, int columns, int rows, Theme theme = Theme.Modern)
        {
            GridSet newGridSet = new GridSet(archiveFolder);
            // The start grid is added with a new grid built from the requested columns and rows,
            // and its name is then stored in the settings.
            newGridSet.Grids.Add(new GridContainer(newGridSet, GridContainer.DefaultStartGridName) { Grid = new SyreVan.Grids.Storage.Grid3.Grids.Grid(true, columns, rows) });
            newGridSet.Settings.StartGrid = GridContainer.DefaultStartGridName;
            newGridSet.Settings.KeyboardGrid = null;
            newGridSet.Settings.GridSetFileFormatVersion = GridSet.CurrentGridSetFileFormatVersion;
            newGridSet.Settings.Language = language;
            newGridSet.Settings.Appearance.Theme = theme;
            // Every new set starts with the default cell style.
            newGridSet.CellStyles.Styles.Add(GridSetStyle.CreateDefaultStyle());

            return newGridSet;
        }

        /// <summary>
        /// Set from the archive folder name and including the extension. FileExtension, DisplayName
        /// and the encryption checks all depend on that extension.
        /// </summary>
        public string Name { get; set; }

        private bool IsEncryptedExtension()
        {
            return IsEncryptedExtension(System.IO.Path.GetExtension(Name));
        }

        public static bool IsEncryptedExtension(string extension)
        {
            return string.Equals(extension, EncryptedFileExtension, StringComparison.OrdinalIgnoreCase);
        }

        public FileExtensionInfo FileExtension
        {
            get
            {
                var extension = UnencryptedFileExtension;

                if (IsEncryptedExtension())
                {
                    extension = EncryptedFileExtension;
                }

                return _fileExtensions[extension];
            }
        }

        public static FileExtensionInfo GetFileExtensionInfo(string extension)
        {
            var extensionName = UnencryptedFileExtension;

            if (IsEncryptedExtension(extension))
            {
                extensionName = EncryptedFileExtension;
            }

            return _fileExtensions[extensionName];
        }

        /// <summary>
        /// The returned function gives the encrypter only for ".gridsetx" (any case). It gives null
        /// for any other extension.
        /// </summary>
        public static Func<string, IContentEncrypter> GetContentEncrypterFunc(IContentEncrypter contentEncrypter)
        {
            return delegate (string x)
            {
                if (!IsEncryptedExtension(x))
                {
                    return null;
                }

                return contentEncrypter;
            };
        }

        public static IArchiveFolder OpenArchive(IArchiveEntry entry)
        {
            var getContentEncrypterFunc = GetContentEncrypterFunc(ServiceContainer.GlobalInstance.GetService<IContentEncrypter>());

            // Opens the entry's stream read-only as a compressed archive and picks the encrypter
            // from the entry name's extension.
            return new CompressedArchiveFolder(entry.Name, entry.Read(), SyreVan.IO.ArchiveMode.Read, false, getContentEncrypterFunc(System.IO.Path.GetExtension(entry.Name)));
        }

        /// <summary>
        /// Works out the file name the set should take to match its licence. An unencrypted
        /// "Talk.gridset" with a licence key becomes "Talk.gridsetx". An encrypted set without a
        /// key goes back to ".gridset". Null means no change is needed.
        /// </summary>
        public string GetEncryptionChangeFileName()
        {
            var isEncryptedGridSetFile = IsEncryptedExtension();
            var canEncryptFiles = !string.IsNullOrEmpty(Settings.LicenceKey);

            if (!isEncryptedGridSetFile && canEncryptFiles)
            {
                return System.IO.Path.ChangeExtension(Name, EncryptedFileExtension);
            }
            else if (isEncryptedGridSetFile && !canEncryptFiles)
            {
                return System.IO.Path.ChangeExtension(Name, UnencryptedFileExtension);
            }

            return null;
        }

        public string DisplayName
        {
            // For "Talk.gridsetx" this gives "Talk".
            get => System.IO.Path.GetFileNameWithoutExtension(Name);
        }
        public bool IsReadOnly { get; set; }

        public GridSetSettings.GridSetSettings Settings
        {
            // Read and written through the base container by key. The other typed files can only
            // be replaced from within this assembly.
            get => GetFile<GridSetSettings.GridSetSettings>(SettingsKey);
            set => SetFile<GridSetSettings.GridSetSettings>(SettingsKey, value);
        }
        public AutoReplacementSettings AutoReplacements
        {
            get => GetFile<AutoReplacementSettings>(AutoReplacementsKey);
            internal set => SetFile<AutoReplacementSettings>(AutoReplacementsKey, value);
        }
        public Styles.StyleData CellStyles
        {
            get => GetFile<Styles.StyleData>(CellStylesKey);
            internal set => SetFile<Styles.StyleData>(CellStylesKey, value);
        }
        public SyreVan.Grids.Storage.Grid3.WebBrowser.WebBrowserExtensions WebBrowserExtensions
        {
            get => GetFile<WebBrowserExtensions>(WebBrowserExtensionsKey);
            internal set => SetFile<WebBrowserExtensions>(WebBrowserExtensionsKey, value);
        }

        public GridContainerCollection Grids { get; }

        public IEnumerable<string> GridNames
        {
            // The projection is lazy, so every enumeration reflects the grids held at that moment.
            get => Grids.Select(x => x.Name);
        }

        public GridSet(IArchiveFolder archiveFolder) : base(archiveFolder)
        {
            Name = archiveFolder.Name;
            this.Grids = new GridContainerCollection(this);

            // A folder opened in Create mode has nothing to scan. Otherwise there is one container
            // per subfolder of "Grids", and none when that folder is missing.
            if (archiveFolder.ArchiveMode != IO.ArchiveMode.Create)
            {
                var gridsFolder = archiveFolder.GetFolder("Grids");

                if (gridsFolder != null)
                {
                    foreach (var gridFolder in gridsFolder.GetFolders())
                    {
                        Grids.Add(new GridContainer(this, gridFolder.Name));
                    }
                }
            }
        }

        /// <summary>
        /// The keys of the typed files the base container manages for a grid set.
        /// </summary>
        protected override IEnumerable<IStorageContainerKey> CreateFileKeys()
        {
            yield return SettingsKey;
            yield return AutoReplacementsKey;
            yield return CellStylesKey;
            yield return WebBrowserExtensionsKey;
        }

        public IEnumerable<GridImage> GetAllImages()
        {
            // Lazy, so each grid's images are gathered only as the result is enumerated.
            return Grids.SelectMany(x => x.Grid.GetImages());
        }

        public static bool IsNewerGridSetFileFormat(Func<IArchiveFolder> createArchiveFolder)
        {
            try
            {
                // The folder from the factory is disposed once the check ends, whether it succeeds
                // or throws.
                using (var archiveFolder = createArchiveFolder())
                {
                    ExternalFileLoader fileLoader = new ExternalFileLoader(() => archiveFolder, false);

                    // Only the settings file is loaded, through a loader over the folder just
                    // opened. A stored version of 2 returns true, and 1 or 0 returns false.
                    var settings = (GridSetSettings.GridSetSettings)GridSet.SettingsKey.LoadFile(fileLoader, false);

                    return settings.GridSetFileFormatVersion > GridSet.CurrentGridSetFileFormatVersion;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.ErrorFormat("Error checking grid set version: {0}", ex);

                // If it's too new, we might not be able to load the file, so assume that it's newer.
                return true;
            }
        }

        public string GetHomeGridOrDefault()
        {
            // A blank start grid, or one matching no grid name when case is ignored, is replaced
            // by the first name in sorted order. For example, grids "Home" and "About" with a
            // start grid of "Gone" give "About". With no grids it becomes null.
            if (string.IsNullOrWhiteSpace(Settings.StartGrid) || !GridNames.Contains(Settings.StartGrid, StringComparer.OrdinalIgnoreCase))
            {
                Settings.StartGrid = GridNames.OrderBy(s => s).FirstOrDefault();
            }

            return Settings.StartGrid;
        }

        public string GetKeyboardGrid()
        {
            // Returned as stored, with no check against the grid names. Create sets it to null.
            return Settings.KeyboardGrid;
        }
    }
}
