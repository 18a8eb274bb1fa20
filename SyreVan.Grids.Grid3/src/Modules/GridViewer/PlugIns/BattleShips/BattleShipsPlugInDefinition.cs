/*
 * Defines the battleships plug-in: its ID, its command handler and the two special cells it
 * registers. It creates one BattleShipsPlugIn per grid viewer.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips.AutoContentCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips.LiveCells;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips;

public class BattleShipsPlugInDefinition : PlugInDefinitionBase<BattleShipsPlugIn>
{
  public override string ID => BattleShipsConstants.BattleShipsPlugInId;

  public BattleShipsPlugInDefinition()
  {
    CommandHandler = new BattleShipsCommandHandler(this);

    // The bomb-count live cell is built by BombCountImageContentViewModel.Create, and the sea cell
    // takes its sample content from BattleShipsAutoContentSource.
    RegisterLiveCell(BombCountLiveCellInfo.Instance, BombCountImageContentViewModel.Create);
    RegisterAutoContentCell(BattleShipsAutoContentInfo.Instance, BattleShipsAutoContentSource.CreateSampleContent);
  }

  /// <summary>
  /// plugInState is not used, so each plug-in starts with an empty board until its grid changes.
  /// </summary>
  public override IPlugIn CreatePlugIn(GridViewer gridViewer, GridViewerPlugInState plugInState) => new BattleShipsPlugIn(this, gridViewer);
}
