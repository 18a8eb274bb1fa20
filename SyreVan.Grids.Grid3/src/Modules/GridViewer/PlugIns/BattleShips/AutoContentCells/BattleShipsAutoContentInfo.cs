/*
 * Describes the hidden auto-content cell type used for each sea square of the battleships board.
 * It is one shared instance, which the plug-in definition registers.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.AutoContent;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips.AutoContentCells;

public class BattleShipsAutoContentInfo : AutoContentInfoDefinitionBase
{
  /// <summary>
  /// The private constructor makes this field the only instance.
  /// </summary>
  public static readonly BattleShipsAutoContentInfo Instance = new();

  private BattleShipsAutoContentInfo()
  {
  }

  public override string CellSubType => BattleShipsConstants.BattleShipsSeaId;
  public override string DisplayName => "Battle ships sea cell";
  public override string ShortDescription => "This might contain a ship";
  public override string LongDescription => string.Empty;
  public override string CommandDescription => string.Empty;

  /// <summary>
  /// This cell type supplies no page command definition.
  /// </summary>
  public override AutoContentPageCommandDefinition? PageCommandDefinition => null;
  public override CommandCategory Category => CommandCategories.Grid3;
  public override bool IsDisplayedInBrowser => false;
}
