/*
 * Describes the hidden bomb-count live cell type as one shared instance, with empty display texts,
 * hidden from the browser and with a caption that cannot be edited.
 */
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips.LiveCells;

public class BombCountLiveCellInfo : LiveCellInfoDefinitionBase
{
  public static readonly BombCountLiveCellInfo Instance = new();

  private BombCountLiveCellInfo()
  {
  }

  /// <summary>
  /// Uses the same ID that the bomb-count content is created under, which links this registration
  /// to that view model.
  /// </summary>
  public override string CellSubType => BattleShipsConstants.BombCountLiveCellID;
  public override string DisplayName => String.Empty;
  public override string ShortDescription => String.Empty;
  public override string LongDescription => String.Empty;
  
  public override CommandCategory Category => CommandCategories.Grid3;
  public override bool IsDisplayedInBrowser => false;
  public override bool IsCaptionEditable => false;
}
