/*
 * Supplies the battleships new-game command ID on top of the shared new-game command base, with
 * one instance created on first access.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips;

public class NewGameCommandDefinition : NewGameCommandDefinitionBase
{
  private static NewGameCommandDefinition? _instance;
  public static NewGameCommandDefinition Instance => _instance ?? (_instance = new NewGameCommandDefinition());

  public override string ID => BattleShipsConstants.BattleShipsNewGameCommandId;

  private NewGameCommandDefinition()
  {
  }
}
