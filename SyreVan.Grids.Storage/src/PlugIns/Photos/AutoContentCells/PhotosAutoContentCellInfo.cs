/*
 * Describes the "Photos" auto content cell type: its sub-type key, translated texts, Photos
 * category, paging command, indexing mode and image. Paging goes through
 * MorePhotosCommandDefinition, and entries are indexed by sort order.
 */
using SyreVan.Grids.PlugIns.Photos;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Grids.Storage.PlugIns.Photos.CommandDefinitions;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Photos.AutoContentCells
{
    public class PhotosAutoContentCellInfo : AutoContentInfoDefinitionBase
    {
        /// <summary>
        /// Created eagerly when the class initialises, unlike the lazily built command singletons,
        /// and never replaced.
        /// </summary>
        public static readonly PhotosAutoContentCellInfo Instance = new PhotosAutoContentCellInfo();
        private PhotosAutoContentCellInfo() { }

        public override string CellSubType => "Photos";
        public override string DisplayName => StringTranslator.T("Photos", "Auto Content Cell Types");
        public override string ShortDescription => StringTranslator.T("Displays photos from your computer.", "Auto Content Cell Types");
        /// <summary>
        /// The short and long descriptions use the same source text.
        /// </summary>
        public override string LongDescription => StringTranslator.T("Displays photos from your computer.", "Auto Content Cell Types");
        public override string CommandDescription => StringTranslator.T("Display the  photo in the photo viewer cell.", "Auto Content Cell Types");
        public override SyreVan.Grids.Storage.Grid3.Common.CommandCategory Category => SyreVan.Grids.Storage.Grid3.Common.CommandCategories.Photos;

        public override AutoContentPageCommandDefinition PageCommandDefinition => MorePhotosCommandDefinition.Instance;

        public override AutoContentIndexing Indexing => AutoContentIndexing.SortOrder;

        /// <summary>
        /// A new LibrarySymbol is built on every read rather than cached.
        /// </summary>
        public override SyreVan.Symbols.ISymbol Image => new SyreVan.Symbols.LibrarySymbol("[GRID3X]photo.wmf");
    }
}
