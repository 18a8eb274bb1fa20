/*
 * Holds the fixed settings of the battleships game: the IDs that link the plug-in, its cells, grid
 * and commands, the board size, the shot limit and the symbols used for cells and notifications.
 */
using System.Linq;
using SyreVan.Grids.Grid3.Images;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Commands;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips;

internal static class BattleShipsConstants
{
  public const int BoardSize = 10;

  public const string BattleShipsPlugInId = "BattleShips";
  public const string BattleShipsSeaId = "BattleShipsSea";
  public const string BattleShipsGridName = "battleships";

  public const string BattleShipsNewGameCommandId = "BattleShips.NewGame";

  /// <summary>
  /// Built once from ShipDefinition.All, so these five objects stay the same instances for the
  /// whole run, even though each ShipDefinition property creates a new one on every read.
  /// </summary>
  public static ShipDefinition[] ShipSet { get; } =ShipDefinition.All.ToArray();

  public const string BombCountLiveCellID = "BattleShips.Count";
  public const int BombCount = 40;
  
  public static class Symbols
  {
    public static LibrarySymbol Bomb = new("[GRID3X]bang-3.wmf");
    public static LibrarySymbol Unexplored = new("[GRID3X]question.wmf");
    public static LibrarySymbol Hit = new("[GRID3X]bang-1.wmf");
    public static LibrarySymbol? Miss = null;
    public static LibrarySymbol Victory = new("[GRID3X]star.wmf");
    public static LibrarySymbol Lose = new("[GRID3X]cross.wmf");
  }
}
