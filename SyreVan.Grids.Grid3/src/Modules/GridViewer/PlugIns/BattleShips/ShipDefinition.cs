/*
 * Describes the five ship types by name, length, color and symbol. Each static property builds a
 * new instance on every read, and All builds all five again each time it is enumerated. Separate
 * reads therefore never give the same object.
 */
using System.Collections.Generic;
using SyreVan.Common;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips;

public class ShipDefinition
{
  public string Name { get; }
  public int Length { get; }
  public Color Color { get; }
  public ISymbol Symbol { get; }

  private ShipDefinition(string name, int length, Color color, string symbolReference)
  {
    Name = name;
    Length = length;
    Color = color;
    Symbol = new LibrarySymbol(symbolReference);
  }

  public static ShipDefinition Carrier => new("Carrier", 5, CommandColors.BlueGem, "[GRID3X]carrier-5.wmf");
  public static ShipDefinition Battleship => new("Battleship", 4, CommandColors.Sun, "[GRID3X]battleship-4.wmf");
  public static ShipDefinition Submarine => new("Submarine", 3, CommandColors.Wisteria, "[GRID3X]submarine-3.wmf");
  public static ShipDefinition Cruiser=> new("Cruiser", 3, CommandColors.Turbo, "[GRID3X]cruiser-3.wmf");
  public static ShipDefinition Destroyer => new("Destroyer", 2, CommandColors.MountainMeadow, "[GRID3X]destroyer-2.wmf");

  /// <summary>
  /// The total length is 5 + 4 + 3 + 3 + 2 = 17, the number of spaces that must be hit to win.
  /// </summary>
  public static IEnumerable<ShipDefinition> All => [Carrier, Battleship, Submarine, Cruiser, Destroyer];
}
