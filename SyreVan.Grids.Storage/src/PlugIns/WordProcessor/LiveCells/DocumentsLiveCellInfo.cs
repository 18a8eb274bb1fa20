/*
 * Defines the documents live cell: a list-type cell with a wide thumbnail that shows documents
 * with the most recently edited first, and whose caption cannot be edited. Its single Instance is
 * built when the type is initialised, unlike the lazily created command singletons. Because the
 * field is readonly, that Instance cannot be replaced.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.WordProcessor.LiveCells 
{
    public class DocumentsLiveCellInfo : LiveCellInfoDefinitionBase
    {
        public static readonly DocumentsLiveCellInfo Instance = new DocumentsLiveCellInfo();

        private DocumentsLiveCellInfo()
        {
        }

        /// <summary>
        /// The same sub-type string as WordProcessorWorkspaceInfo, the document editor workspace.
        /// </summary>
        public override string CellSubType => "TextEditor";

        public override string DisplayName => T("Documents cell", "Live Cell Types");

        public override string ShortDescription => T("Displays your documents.", "Live Cell Types");

        public override string LongDescription => T("Displays your documents with the most recently edited document at the top.\n\nThe selected document is displayed in the document editor.", "Live Cell Types");

        public override CommandCategory Category => CommandCategories.WordProcessorDocuments;

        public override bool HasWideThumbnail => true;

        public override LiveCellType LiveCellType => LiveCellType.List;

        /// <summary>
        /// Each read builds a new LibrarySymbol rather than returning a stored one.
        /// </summary>
        public override ISymbol Image => new LibrarySymbol("[GRID3X]documents.wmf");

        public override bool IsCaptionEditable => false;
    }
}
