/*
 * Describes the calculator workspace cell type. It has the subtype key "Calculator", a name and
 * descriptions translated under "Workspace Types", the calculator category and a library image.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.PlugIns.Calculator.WorkspaceCells
{
    public class CalculatorWorkspaceInfo : WorkspaceInfoDefinitionBase
    {
        /// <summary>
        /// Created once when the class is initialised, not on first use like the command
        /// definitions.
        /// </summary>
        public static CalculatorWorkspaceInfo Instance = new CalculatorWorkspaceInfo();

        private CalculatorWorkspaceInfo()
        {
        }

        public override string CellSubType
        {
            get { return "Calculator"; }
        }

        public override string DisplayName
        {
            get { return StringTranslator.T("Calculation cell", "Workspace Types"); }
        }

        public override string ShortDescription
        {
            get { return StringTranslator.T("View and enter calculations.", "Workspace Types"); }
        }

        public override string LongDescription
        {
            get { return StringTranslator.T("Cell for viewing and entering calculations.", "Workspace Types"); }
        }

        public override CommandCategory Category
        {
            get { return CommandCategories.Calculator; }
        }

        public override ISymbol Image
        {
            // A new LibrarySymbol is built on every read, so each caller gets a separate object
            // with the same library path.
            get { return new LibrarySymbol("[GRID3X]calculator.wmf"); }
        }
    }
}
