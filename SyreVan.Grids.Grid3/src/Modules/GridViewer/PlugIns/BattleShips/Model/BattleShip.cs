/*
 * Models one placed ship as a straight run of spaces from Start to End. The constructor checks
 * that the run is straight and that its length matches the definition.
 */
using SyreVan.Common;
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips.Model;

public class BattleShip
{
  public ShipDefinition ShipDefinition { get; }
  
  public Int32Point Start { get; }
  public Int32Point End { get; }

  public bool IsVertical=>Start.X == End.X;

	/// <summary>
	/// A bounding-box test, which is exact here because a straight ship is one space wide on one
	/// axis.
	/// </summary>
	public bool OccupiesSpace(int x, int y) => x >= Start.X && x <= End.X && y >= Start.Y && y <= End.Y;

  public IEnumerable<Int32Point> OccupiedSpaces
  {
    get
    {
      // One of the two loops covers a single value, so this yields Length points; from (2,3) to
      // (2,6) it yields four.
      for (var x = Start.X; x <= End.X; ++x)
      {
        for (var y = Start.Y; y <= End.Y; ++y)
        {
          yield return new Int32Point(x, y);
        }
      }
    }
  }

  public BattleShip(ShipDefinition definition, Int32Point start, Int32Point end)
  {
    ShipDefinition = definition;
    Start = start;
    End = end;

    if (start.X != end.X && start.Y != end.Y)
    {
      throw new ArgumentException("Invalid ship position");
    }

    // This also rejects a reversed run: from (2,6) to (2,3) the length works out to -2.
    if (ShipDefinition.Length != (IsVertical ? End.Y - Start.Y + 1 : End.X - Start.X + 1))
    {
      throw new ArgumentException("Ship length incorrect");
    }
  }
}
