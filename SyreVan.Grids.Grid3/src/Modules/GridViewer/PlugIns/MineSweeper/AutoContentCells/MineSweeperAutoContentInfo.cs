/*
 * Describes the minesweeper sea cell type to the auto-content framework: its subtype name, fixed
 * display texts, the Grid3 category and the mine symbol as its image. It has no page command and
 * is hidden from the browser. The private constructor leaves the static instance as the only one.
 */
using SyreVan.Grids.Grid3.Language;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper.AutoContentCells;

public class MineSweeperAutoContentInfo : AutoContentInfoDefinitionBase
{
    private MineSweeperAutoContentInfo()
    {
    }
    
    public override string CellSubType => "MineSweeperSea";

    public override string DisplayName => "Mine sweeper sea cell";

    public override string ShortDescription => "These might be mines";

    public override string LongDescription => string.Empty;

    public override string CommandDescription => "Sweep for mines";

    public override CommandCategory Category => CommandCategories.Grid3;
    
    public override AutoContentPageCommandDefinition PageCommandDefinition => null;
    
    /// <summary>
    /// A new symbol is built on each read, from the mine symbol id with the library prefix.
    /// </summary>
    public override ISymbol Image => new LibrarySymbol("[GRID3X]" + MineSweeperConstants.Symbols.Mine.SymbolReference.SymbolId);
    
    public override bool IsDisplayedInBrowser => false;
    
    public static readonly MineSweeperAutoContentInfo Instance = new MineSweeperAutoContentInfo();
}
