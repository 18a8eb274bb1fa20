/*
 * Runs one battleships game on the grid named "battleships". When that grid is shown, the plug-in
 * builds a 10 by 10 board, fills the grid and starts a game. NewGame resets every sea space and
 * places the ship set at random without overlap. Strike marks one space, restyles its cell and
 * ends the game on a win or when shots run out. The board is read by the auto-content source
 * through a delegate, and the bomb-count cell follows BombsRemainingChanged.
 */
using JetBrains.Annotations;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips.Model;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper.Model;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Services;
using SyreVan.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using static SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips.BattleShipsConstants;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips;
using SeaSpace = SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips.Model.SeaSpace;

public class BattleShipsPlugIn : PlugInBase
{
  /// <summary>
  /// Starts as an empty 0 by 0 board, so a NewGame run before the battleships grid is shown has no
  /// spaces to reset.
  /// </summary>
  [NotNull] private Board<SeaSpace> _board;

  [NotNull] private List<BattleShip> _ships;
  public BattleShipsPlugIn([NotNull] IPlugInDefinition definition, [NotNull] GridViewer gridViewer) : base(definition, gridViewer)
  {
    _board = new Board<SeaSpace>(0, 0, null);
    _ships = new List<BattleShip>();
  }

  protected override void OnGridChanged(GridChangedEventArgs gridChangedEventArgs)
  {
    if (string.Compare(GridViewer.Grid.Name, BattleShipsGridName, StringComparison.CurrentCultureIgnoreCase) == 0)
    {
      // Each matching grid change replaces the board, and the auto-content source is handed a
      // delegate that returns _board rather than the board itself.
      _board = new Board<SeaSpace>(BoardSize, BoardSize, (x,y)=>new SeaSpace(x,y));
      
      var grid= GridViewer.Grid;
      if (grid is not null)
      {
        // Filling the grid is sent to the UI thread through the dispatcher; NewGame below then
        // restyles the cells of that same grid.
        ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() => { BattleShipGridFactoryHelperGenerationManager.PopulateGrid(this, grid); }, true);
      }

      NewGame();
    }
  }

  protected override AutoContentSource? CreateAutoContentSource(string autoContentType)
  {
    return autoContentType switch
    {
      BattleShipsSeaId => new BattleShipsAutoContentSource(() => _board),
      _ => null
    };
  }

  internal void NewGame()
  {
    // Every space goes back to Unexplored and its cell is restyled with no ship and not sunk, all
    // before any ship is placed.
    foreach (var item in _board)
    {
      item.SeaCellState = SeaCellState.Unexplored;
      BattleShipGridFactoryHelperGenerationManager.UpdateCellStyle(GridViewer.Grid.Cells[item.X, item.Y], item, null, false);
    }
    
    GetAutoContentSource(BattleShipsSeaId).RaiseAutoContentChanged(false);

    // After the reset no space is Hit or Miss, so listeners read BombsRemaining as 40 again.
    BombsRemainingChanged?.Invoke(this, EventArgs.Empty);

    var rand = new Random();

    _ships.Clear();

    var newShip= (ShipDefinition definition) =>
    {
      var vertical = rand.Next(2) == 0;

      // Placement keeps the ship on the board. For a vertical Carrier of length 5 on 10 rows, the
      // start row is rand.Next(6), so 0 to 5, and the end row (start + 4) is at most 9; the column
      // can be any of the 10.
      var start = new Int32Point(rand.Next(_board.Columns - (vertical ? 0 : definition.Length - 1)), rand.Next(_board.Rows - (vertical ? definition.Length - 1 : 0)));
      var end = new Int32Point(start.X + (vertical ? 0 : definition.Length - 1), start.Y + (vertical ? definition.Length - 1 : 0));

      return new BattleShip(definition, start, end);
    };

    // The longest ships are placed first. Each one is redrawn until none of its spaces is already
    // held by a placed ship, which keeps HitTest's single-match rule true. Its sidebar indicator
    // is then shown as not sunk.
    foreach (var definition in ShipSet.OrderByDescending(s => s.Length))
    {
      BattleShip ship;
      do
      {
        ship = newShip(definition);
      } while (ship.OccupiedSpaces.Any(p=>HitTest(p)!=null));


      _ships.Add(ship);
      BattleShipGridFactoryHelperGenerationManager.SetShipSideBarIndicator(GridViewer.Grid, definition, false);
    }
  }

  /// <summary>
  /// Counts struck spaces, not strike commands, so striking a space again uses no extra shot. For
  /// example, after 12 misses and 5 hits it is 40 - 17 = 23.
  /// </summary>
  public int BombsRemaining => 40 - _board.Count(s => s.SeaCellState == SeaCellState.Hit || s.SeaCellState == SeaCellState.Miss);

  /// <summary>
  /// Raised after a new game's reset and after each strike; the bomb-count cell reads
  /// BombsRemaining when it fires.
  /// </summary>
  public EventHandler? BombsRemainingChanged;

  internal void Strike(int x, int y)
  {
    var ship = HitTest(new Int32Point(x, y));

    // Passing null for the ship and false for sunk does not apply here: the ship found and its
    // sunk state go to the style update below.
    _board[x, y].SeaCellState = ship == null ? SeaCellState.Miss : SeaCellState.Hit;

    // IsShipSunk runs after the state above is set, so a ship's final hit already counts as Hit.
    BattleShipGridFactoryHelperGenerationManager.UpdateCellStyle(GridViewer.Grid.Cells[x, y], _board[x, y], ship?.ShipDefinition, ship != null && IsShipSunk(ship));
    GetAutoContentSource(BattleShipsSeaId).RaiseAutoContentChanged(false);


    BombsRemainingChanged?.Invoke(this, EventArgs.Empty);

    var lose = false;
    // On the last shot the waterdrop sound plays here, so a final miss skips the second waterdrop
    // below.
    if (BombsRemaining <= 0)
    {
      Notification.Enqueue("You lose!", BattleShipsConstants.Symbols.Lose, CommandColors.BlueWhale);
      MineSweeperPlugIn.PlaySoundAsync("waterdrop.mp3");

      lose = true;
    }

    if (ship == null)
    {
      if (!lose)
      {
        MineSweeperPlugIn.PlaySoundAsync("waterdrop.mp3");
      }
    }
    else if (IsShipSunk(ship))
    {
      foreach (var item in ship.OccupiedSpaces)
      {
        BattleShipGridFactoryHelperGenerationManager.UpdateCellStyle(GridViewer.Grid.Cells[item.X, item.Y], _board[item.X, item.Y], ship.ShipDefinition, true);
      }

      BattleShipGridFactoryHelperGenerationManager.SetShipSideBarIndicator(GridViewer.Grid, ship.ShipDefinition, true);

      // A win is when every ship's spaces are all Hit. The flag is set here too, so the reveal
      // below runs after a win as well as a loss.
      if (_ships.All(s => IsShipSunk(s)))
      {
        Notification.Enqueue("You win!", BattleShipsConstants.Symbols.Victory, CommandColors.Valencia);
        MineSweeperPlugIn.PlaySoundAsync("tada.mp3");
        lose = true;
      }
      else
      {
        Notification.Enqueue($"You sunk the {ship.ShipDefinition.Name}!", BattleShipsConstants.Symbols.Hit, CommandColors.BlueWhale);
        MineSweeperPlugIn.PlaySoundAsync("explosion 1.mp3");
      }
    }
    else
    {
      MineSweeperPlugIn.PlaySoundAsync("explosion 1.mp3");
    }

    if (lose)
    {
      // Uncovered spaces become SunkShip where a ship lies and Flesh elsewhere. Then every ship
      // space, including those already hit, is restyled as sunk with its definition.
      foreach (var item in _board.Where(s=>s.SeaCellState==SeaCellState.Unexplored))
      {
        var boat = HitTest(new Int32Point(item.X, item.Y));
        item.SeaCellState = boat == null ? SeaCellState.Flesh : SeaCellState.SunkShip;

        BattleShipGridFactoryHelperGenerationManager.UpdateCellStyle(GridViewer.Grid.Cells[item.X, item.Y], item, boat?.ShipDefinition, true);
      }
      foreach (var item in _ships)
      {
        foreach (var p in item.OccupiedSpaces)
        {
          BattleShipGridFactoryHelperGenerationManager.UpdateCellStyle(GridViewer.Grid.Cells[p.X, p.Y], _board[p.X, p.Y], item.ShipDefinition, true);
        }
      }
      
      GetAutoContentSource(BattleShipsSeaId).RaiseAutoContentChanged(false);
    }
  }

  [CanBeNull]
  private BattleShip? HitTest(Int32Point point) => _ships.SingleOrDefault(s => s.OccupiedSpaces.Any(p => p == point));
  private bool IsShipSunk(BattleShip ship) => ship.OccupiedSpaces.All(s => _board[s.X, s.Y].SeaCellState == SeaCellState.Hit);
}
