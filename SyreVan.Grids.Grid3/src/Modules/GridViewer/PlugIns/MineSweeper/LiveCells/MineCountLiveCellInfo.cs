/*
 * Describes the minesweeper count live cell type under its subtype name, with empty display texts,
 * hidden from the browser and with a caption users cannot edit. The private constructor leaves the
 * static instance as the only one.
 */
using SyreVan.Grids.Grid3.Framework.Resources;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper.LiveCells;

public class MineCountLiveCellInfo : LiveCellInfoDefinitionBase
{
    private MineCountLiveCellInfo()
    {
    }
    
    public override string CellSubType => "MineSweeper.Count";
    public override string DisplayName => string.Empty;

    public override string ShortDescription => string.Empty;
    
    public override string LongDescription => string.Empty;
    
    public override CommandCategory Category => CommandCategories.Grid3;
    
    public override bool IsDisplayedInBrowser => false;
    
    public override bool IsCaptionEditable => false;
    
    public static readonly MineCountLiveCellInfo Instance = new MineCountLiveCellInfo();
}
