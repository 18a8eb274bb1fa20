/*
 * Describes the auto-content cell type that lists the running programs, through one shared
 * instance. Besides its texts, category and picture, it names the command used for paging through
 * further entries and asks for the entries to be sorted alphabetically.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.ComputerControl.AutoContentCells
{
    public class WindowsAutoContentInfo : AutoContentInfoDefinitionBase
    {
        #region Instancing

        /// <summary>
        /// The private constructor makes this field the only instance, and it is created when the
        /// class is initialized.
        /// </summary>
        public static readonly WindowsAutoContentInfo Instance = new WindowsAutoContentInfo();
        private WindowsAutoContentInfo() { }

        #endregion

        #region Overrides of AutoContentInfoDefinitionBase

        public override string CellSubType { get { return "ComputerControl.Windows"; } }

        public override string DisplayName
        {
            get { return "Running programs".T("Computer Control"); }
        }

        public override string ShortDescription
        {
            // Uses a different T context from LongDescription, so the two texts are kept under
            // separate context names.
            get { return "Displays other programs open on your computer".T("Computer Control Short Descriptions"); }
        }

        public override string LongDescription
        {
            // The "\n\n" splits the text into two paragraphs, and the whole string, break
            // included, goes to T as one piece.
            get { return "Displays other programs open on your computer.\n\nSelecting a cell will set the focus to that program.".T("Computer Control Descriptions"); }
        }

        public override string CommandDescription
        {
            // Describes what selecting one of the generated cells does, as distinct from the cell
            // type's own descriptions.
            get { return "Set the focus to the selected program.".T("Computer Control Short Descriptions"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.ComputerControlPrograms; }
        }

        public override AutoContentPageCommandDefinition PageCommandDefinition
        {
            // Returns the shared MoreWindowsCommandDefinition instance, so every cell of this type
            // points at the same paging command object.
            get { return MoreWindowsCommandDefinition.Instance; }
        }

        public override AutoContentIndexing Indexing
        {
            // Entries are indexed in alphabetical order, not in the order they were found.
            get { return AutoContentIndexing.SortAlphabetical; }
        }

        public override ISymbol Image
        {
            // Each read builds a new LibrarySymbol.
            get { return new LibrarySymbol( "[GRID3X]window.wmf"); }
        }

        #endregion
    }
}
