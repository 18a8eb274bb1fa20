/*
 * Defines the document editor workspace cell: its sub-type, display names and descriptions,
 * category, edit-mode text and image. The single Instance is created when the type is initialised.
 * It shares the "TextEditor" sub-type with DocumentsLiveCellInfo.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using static SyreVan.Translation.StringTranslator;

namespace SyreVan.Grids.Storage.PlugIns.WordProcessor.WorkspaceCells
{
    public class WordProcessorWorkspaceInfo : WorkspaceInfoDefinitionBase
    {
        public static WordProcessorWorkspaceInfo Instance = new WordProcessorWorkspaceInfo();

        private WordProcessorWorkspaceInfo()
        {
        }

        public override string CellSubType => "TextEditor";

        public override string DisplayName => T("Document editor", "Workspace Types");

        /// <summary>
        /// The short and long descriptions use the same text, passed to T in two separate calls.
        /// </summary>
        public override string ShortDescription => T("Writing area for viewing and editing the document selected in the documents cell.", "Workspace Types");

        public override string LongDescription => T("Writing area for viewing and editing the document selected in the documents cell.", "Workspace Types");

        public override CommandCategory Category => CommandCategories.WordProcessor;

        /// <summary>
        /// This text is passed to T with the "Workspace" context, not the "Workspace Types" context
        /// used above.
        /// </summary>
        public override string EditModeText => T("Write documents here", "Workspace");

        /// <summary>
        /// A new LibrarySymbol is built on every read.
        /// </summary>
        public override ISymbol Image => new LibrarySymbol("[GRID3X]writing.wmf");
    }
}
