/*
 * Serializable settings for a whole grid set: appearance, picture search, start and keyboard grid,
 * description, language, thumbnail, licence and format version, and writing-area behaviour. The
 * constructor gives plain defaults: en-GB, a dark grey thumbnail background, an empty thumbnail
 * and an empty picture-search list. SetDefaults, the base class hook, then fills the thumbnail
 * from the default grid-set symbol and installs the default picture-search keys. As a node in the
 * external-file hierarchy it contributes one fixed path component.
 */
using System.ComponentModel;
using SyreVan.Common;
using SyreVan.Grids.Storage.Common.Serialization;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.XmlSerialization;
using SyreVan.Symbols.SymbolLibraryService;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.GridSetSettings
{
    public class GridSetSettings : SerializableBase<GridSetSettings>, IExternalFileHierarchy
    {
        public const string DefaultLanguage = "en-GB";
        #region Properties

        public PictureSearchSettings PictureSearch { get; set; }

        public AppearanceSettings Appearance { get; set; }

        public string StartGrid { get; set; }
        public string KeyboardGrid { get; set; }

        public string Description { get; set; }

        public string Language { get; set; }

        public Color ThumbnailBackground { get; set; }

        public GridImage Thumbnail { get; set; }

        public bool ShowSymbols { get; set; }

        public string LicenceKey { get; set; }

        public int GridSetFileFormatVersion { get; set; }

        public WritingAreaActivation WritingAreaActivation { get; set; }

        #endregion

        #region Constructors

        public GridSetSettings()
        {
            PictureSearch = new PictureSearchSettings();
            Appearance = new AppearanceSettings();
            Language = DefaultLanguage;
            ThumbnailBackground = Colors.DarkGray;
            Thumbnail = new GridImage();

            ShowSymbols = true;
            WritingAreaActivation = WritingAreaActivation.MoveCursor;
        }

        #endregion

        /// <summary>
        /// The thumbnail is filled before the picture-search settings are replaced wholesale, so
        /// any keys already present are discarded, not merged.
        /// </summary>
        protected override void SetDefaults()
        {
            Thumbnail.SetFromSymbol(GridSet.DefaultGridSetSymbol);
            PictureSearch = PictureSearchSettings.CreateDefault();
        }

        #region Public Properties

        public string DocumentationSlug { get; set; }
        public string DocumentationUrl { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// The index is ignored, so this node always contributes the same thumbnail component.
        /// </summary>
        public string GetPathComponent(int? index)
        {
            return "thumbnail";
        }

        #endregion
    }
}
