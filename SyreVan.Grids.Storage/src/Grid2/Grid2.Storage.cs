/*
 * Loads one user's Grid2 data from an archive folder and exposes the parts that can be saved back.
 * The UserInfo constructor runs first: it wraps the folder in a data serializer, picks the
 * settings folder, and loads settings.xml and the thumbnail. The User constructor then reads the
 * startup language from those settings and turns it into a culture and an encoding, which it uses
 * to load styles, dictionary documents, picture search and chat message lists; it also records
 * grid folder names. GetFiles yields the saveable user-level documents followed by every grid's
 * files, and Dispose disposes the underlying archive.
 */
using System.Linq;
using SyreVan.Grids.Storage;
using UserInfo = SyreVan.Grids.Storage.Grid2.UserInfo;
using UserSettings = SyreVan.Grids.Storage.Grid2.UserSettings.UserSettings;
namespace SyreVan.Grids.Storage.Grid2 {
    /// <summary>
    /// The Grid2PrefrencesFolders class.
    /// </summary>
    public class Grid2PrefrencesFolders : SyreVan.Grids.Storage.XmlSerialization.KeepsUnknownNodesBase {
        /// <summary>
        /// Gets or sets the UserFolderPath property value.
        /// </summary>
        [System.Xml.Serialization.XmlElement("users")]
        public string UserFolderPath { get; set; }
    }

    /// <summary>
    /// The User class.
    /// </summary>
    public class User : UserInfo, SyreVan.Grids.Storage.Common.IStorageContainer {
        /// <summary>
        /// Built only after every settings document has loaded, so the collection sees a fully
        /// populated User.
        /// </summary>
        private readonly SyreVan.Grids.Storage.Grid2.Grids.GridContainerCollection _grids;

        /// <summary>
        /// Gets or sets the GridNames property value.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> GridNames { get; set; }

        /// <summary>
        /// Gets the CellStyles property value.
        /// </summary>
        public SyreVan.Grids.Storage.Grid2.Styles.StyleData CellStyles { get; internal set; }

        /// <summary>
        /// Gets the PhraseLinking property value.
        /// </summary>
        public SyreVan.Grids.Storage.Grid2.PhraseLinking.PhraseLinkDocument PhraseLinking { get; internal set; }

        /// <summary>
        /// Gets the AutoReplace property value.
        /// </summary>
        public SyreVan.Grids.Storage.Grid2.AutoReplacements.AutoReplacementDocument AutoReplace { get; internal set; }

        /// <summary>
        /// Gets the MyPictureSearch property value.
        /// </summary>
        public SyreVan.Grids.Storage.Grid2.MyPictureSearch.MyPictureSearchDocument MyPictureSearch { get; internal set; }

        /// <summary>
        /// Gets the ChatMessages property value.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, SyreVan.Grids.Storage.Grid2.ChatMessages.ChatMessagesDocument> ChatMessages { get; internal set; }

        /// <summary>
        /// Gets the Grids property value.
        /// </summary>
        public SyreVan.Grids.Storage.Grid2.Grids.GridContainerCollection Grids { get { return _grids; } }

        /// <summary>
        /// Lazy iterator: nothing runs until enumerated, and each enumeration re-reads the current
        /// property values. The order is settings, styles, phrase linking, auto-replace, the
        /// thumbnail if present, then the grid files.
        /// </summary>
        System.Collections.Generic.IEnumerable<SyreVan.Grids.Storage.Common.IStorageSaveable> SyreVan.Grids.Storage.Common.IStorageContainer.GetFiles() {
            yield return this.UserSettings;
            yield return CellStyles;
            yield return this.PhraseLinking;
            yield return AutoReplace;

            // The thumbnail is yielded only when one was loaded. Its path uses SettingsFolderName
            // as it stands at enumeration time.
            if (Thumbnail != null) {
                yield return SyreVan.Grids.Storage.Common.FileData.FromBytes(System.IO.Path.Combine(SettingsFolderName, "thumbnail.bmp"), Thumbnail.Data, false);
            }
            // Each grid supplies its own files, which are flattened after the user-level
            // documents.
            foreach (var grid in _grids) {
                foreach (var file in grid.GetFiles()) {
                    yield return file;
                }
            }
        }

        /// <summary>
        /// Serialization constructor.
        /// </summary>
        public User(SyreVan.IO.IArchiveFolder archiveFolder, System.Func<string, string> getCultureEncodingName) : base(archiveFolder) {
            {
                // SettingsFolderName is evaluated again here, giving the same folder the base
                // constructor used for settings.xml.
                var settingsDataSerializer = DataSerializer.CreateChildSerializerFolder(SettingsFolderName);
                string cultureName;
                string encodingWebName;
                {
                    var stylesDataSerializer = settingsDataSerializer.CreateChildSerializerFolder("Styles");
                    // The base constructor has already set UserSettings, so Startup.Language is
                    // readable here. The culture must be known before the encoding lookup and the
                    // picture search load.
                    cultureName = SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.GridSetSettings.LanguageConverter.Convert(this.UserSettings.Startup.Language);
                    // The encoding comes from the caller-supplied function and is passed to the
                    // text-file documents: auto-replace and every chat message list.
                    encodingWebName = getCultureEncodingName(cultureName);
                    CellStyles = SyreVan.Grids.Storage.Grid2.Styles.StyleData.CreateOrLoad(stylesDataSerializer, "styles.xml");
                }
                {
                    var dictionaryDataSerializer = settingsDataSerializer.CreateChildSerializerFolder("Dictionary");
                    PhraseLinking = SyreVan.Grids.Storage.Grid2.PhraseLinking.PhraseLinkDocument.CreateOrLoad(dictionaryDataSerializer, "Phrase Linking.xml");
                    AutoReplace = SyreVan.Grids.Storage.Grid2.AutoReplacements.AutoReplacementDocument.CreateOrLoad(dictionaryDataSerializer, "Auto Replace.txt", encodingWebName);
                }
                {
                    var mypicturessearchSerializer = settingsDataSerializer.CreateChildSerializerFolder(@"My Picture Search");
                    this.MyPictureSearch = SyreVan.Grids.Storage.Grid2.MyPictureSearch.MyPictureSearchDocument.CreateOrLoad(mypicturessearchSerializer, "My Picture Search.pix", cultureName);
                }
                {
                    // Documents sits under the archive root, not under the settings folder.
                    var chatMessagesDataSerializer = DataSerializer.CreateChildSerializerFolder("Documents");
                    var messagesSerializer = chatMessagesDataSerializer.CreateChildSerializerFolder("Chat messages");
                    // Range(0, 10) gives indexes 0 to 9, so the files are messagelist-0.txt
                    // through messagelist-9.txt. Select is lazy, so CreateOrLoad runs while
                    // ToDictionary enumerates.
                    var  messageLists = System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 10), (x) => new { Index = x, Messages = SyreVan.Grids.Storage.Grid2.ChatMessages.ChatMessagesDocument.CreateOrLoad(messagesSerializer, $"messagelist-{x}.txt", encodingWebName) });
                    // Keys are the indexes 0 to 9, so the dictionary always holds ten entries.
                    this.ChatMessages = messageLists.ToDictionary((x) => x.Index, (x) => x.Messages);
                }
            }

            _grids = new SyreVan.Grids.Storage.Grid2.Grids.GridContainerCollection(this);

            // Without a Grids folder, GridNames stays null rather than empty. Otherwise it holds
            // the subfolder names.
            var gridsFolder = archiveFolder.GetFolder("Grids");
            if (gridsFolder != null) {
                GridNames = gridsFolder.GetFolders().Select(f => f.Name).ToList();
            }
        }
    }

    /// <summary>
    /// The UserInfo class.
    /// </summary>
    public class UserInfo : System.IDisposable {
        private readonly SyreVan.Grids.Storage.Common.LocalStorageSaveableDataSerializer _dataSerializer;

        /// <summary>
        /// Gets or sets the Name property value.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Thumbnail property value.
        /// </summary>
        public SyreVan.Grids.Storage.Common.FileData Thumbnail { get; set; }

        /// <summary>
        /// Gets the UserSettings property value.
        /// </summary>
        public SyreVan.Grids.Storage.Grid2.UserSettings.UserSettings UserSettings { get; internal set; }

        /// <summary>
        /// Gets the DataSerializer property value.
        /// </summary>
        public SyreVan.Grids.Storage.Common.LocalStorageSaveableDataSerializer DataSerializer { get { return _dataSerializer; } }

        /// <summary>
        /// Gets the ArchiveFolder property value.
        /// </summary>
        public SyreVan.IO.IArchiveFolder ArchiveFolder { get { return _dataSerializer.Archive; } }

        /// <summary>
        /// Gets the SettingsFolderName property value.
        /// </summary>
        protected string SettingsFolderName {
            // Checked on every access. An archive with a Settings0 folder yields "Settings0"; one
            // without it falls back to "User".
            get { return ArchiveFolder.GetFolder("Settings0") == null ? "User" : "Settings0"; }
        }

        /// <summary>
        /// Serialization constructor.
        /// </summary>
        /// <param name="archiveFolder">The archive folder of the user.</param>
        public UserInfo(SyreVan.IO.IArchiveFolder archiveFolder) {
            // The user name is taken directly from the archive folder's name.
            this.Name = archiveFolder.Name;
            _dataSerializer = new SyreVan.Grids.Storage.Common.LocalStorageSaveableDataSerializer(archiveFolder);
            // Child serializer rooted at the chosen settings folder; settings.xml and
            // thumbnail.bmp are resolved inside it.
            var settingsDataSerializer = _dataSerializer.CreateChildSerializerFolder(SettingsFolderName);
            // When settings.xml is absent, CreateOrLoad returns a default UserSettings carrying
            // this file name, so later code can rely on Startup existing.
            this.UserSettings = SyreVan.Grids.Storage.Grid2.UserSettings.UserSettings.CreateOrLoad(settingsDataSerializer, "settings.xml");
            // LoadFile can return null (UserSettings.CreateOrLoad checks for that case), and
            // GetFiles then skips the thumbnail.
            this.Thumbnail = settingsDataSerializer.LoadFile("thumbnail.bmp");
        }

        public void Dispose() {
            // Disposes the archive held by the data serializer, which ArchiveFolder and
            // SettingsFolderName also read through.
            _dataSerializer.Archive.Dispose();
        }
    }
}
