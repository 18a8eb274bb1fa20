/*
 * A sea board space that stores its cell state and raises SeaCellStateChanged only when an
 * assignment actually changes that state.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper.Model;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips.Model;

public class SeaSpace: BoardSpace
{
  public event EventHandler? SeaCellStateChanged;
  public SeaSpace(int x, int y) : base(x, y)
  {
  }
  private SeaCellState _seaCellState;

  public SeaCellState SeaCellState
  {
    get => _seaCellState;
    set
    {
      if (_seaCellState != value)
      {
        _seaCellState = value;
        SeaCellStateChanged?.Invoke(this, EventArgs.Empty);
      }
    }
  }

}
