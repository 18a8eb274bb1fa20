/*
 * Tests of the battle ships plug-in, played through a headless grid window. Each test opens a 10
 * by 10 grid named "battleships" and strikes sea cells by executing their "x,y" names. It reads
 * the plug-in's private `_ships` and `_board` fields by reflection to learn where the ships lie
 * and what each sea cell shows. The program's notifications are read from the log text written
 * after a mark taken when the test starts. The three tests cover a game won by sinking every ship,
 * a game lost on the fortieth bomb, and ship placement checked over a hundred new games.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.Grids.Grid3.App.Headless;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips.Model;
using SyreVan.Grids.Grid3.Tests.Editing;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGrids;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    /// <summary>Battle ships on a grid named "battleships": a 10 by 10 sea, the game's own cells in the column beside it.</summary>
    public class BattleShipsTests
    {
        /// <summary>
        /// Reads a private instance field of the plug-in by name. If no field has that name,
        /// GetField returns null and the GetValue call throws a NullReferenceException.
        /// </summary>
        private static T Field<T>(BattleShipsPlugIn plugIn, string name) =>
            (T)typeof(BattleShipsPlugIn).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(plugIn);

        /// <summary>Where the plug-in hid the ships.</summary>
        private static List<BattleShip> Ships(BattleShipsPlugIn plugIn) => Field<List<BattleShip>>(plugIn, "_ships").ToList();

        /// <summary>
        /// Single throws unless the board holds exactly one space at (x, y).
        /// </summary>
        private static SeaCellState State(BattleShipsPlugIn plugIn, int x, int y) =>
            Field<IEnumerable<SeaSpace>>(plugIn, "_board").Single(s => s.X == x && s.Y == y).SeaCellState;

        /// <summary>
        /// Yields all 100 points with x as the outer loop: (0,0), (0,1) … (0,9), (1,0) and so on.
        /// First, Take and Skip over this sequence therefore pick cells down column 0 first.
        /// </summary>
        private static IEnumerable<Int32Point> Sea() => Enumerable.Range(0, 10).SelectMany(x => Enumerable.Range(0, 10).Select(y => new Int32Point(x, y)));

        /// <summary>
        /// A point is struck by executing the cell named after it, so (3, 7) executes "3,7".
        /// </summary>
        private static void Strike(HeadlessGridWindow window, Int32Point p) => window.Execute($"{p.X},{p.Y}");

        /// <summary>
        /// Returns the plug-in instance that the window's own viewer holds. The reflection reads
        /// then see the same game that the strikes change.
        /// </summary>
        private static async Task<(HeadlessGridWindow, BattleShipsPlugIn)> OpenAsync()
        {
            var window = await PlugInGrids.OpenAsync(("battleships", Grid(10, 10)));
            return (window, window.Viewer.PlugInManager.GetPlugIn<BattleShipsPlugIn>());
        }

        [Fact]
        public async Task ANewGameHidesFiveShipsThatStrikesHitSinkAndWin()
        {
            var (window, plugIn) = await OpenAsync();
            using var _ = window;
            // LogSince(mark) covers only what is logged after this point. Text logged by earlier
            // tests in the same process is not counted.
            var mark = LogMark;

            window.Execute("New game");
            var ships = Ships(plugIn);
            // The five ships take 5 + 4 + 3 + 3 + 2 = 17 spaces. Seventeen distinct spaces on the
            // next check means no two ships overlap.
            Assert.Equal(new[] { 5, 4, 3, 3, 2 }, ships.Select(s => s.ShipDefinition.Length));
            var occupied = ships.SelectMany(s => s.OccupiedSpaces).ToList();
            Assert.Equal(17, occupied.Distinct().Count());
            Assert.All(Sea(), p => Assert.Equal(SeaCellState.Unexplored, State(plugIn, p.X, p.Y)));
            // A new game starts with 40 bombs, and each strike uses one: the miss below leaves 39.
            Assert.Equal(40, plugIn.BombsRemaining);

            var miss = Sea().First(p => !occupied.Contains(p));
            Strike(window, miss);
            Assert.Equal(SeaCellState.Miss, State(plugIn, miss.X, miss.Y));
            Assert.Equal(39, plugIn.BombsRemaining);

            foreach (var ship in ships)
            {
                foreach (var p in ship.OccupiedSpaces)
                {
                    Strike(window, p);
                    Assert.Equal(SeaCellState.Hit, State(plugIn, p.X, p.Y));
                }
                // Only ships before the last one have their "sunk" notification checked; after the
                // last ship sinks, the test checks the win instead.
                if (ship != ships.Last())
                    Assert.Contains($"Notification: You sunk the {ship.ShipDefinition.Name}!", LogSince(mark));
            }

            var log = LogSince(mark);
            Assert.Contains("Notification: You win!", log);
            Assert.DoesNotContain("You lose!", log);
            // The game is over: the rest of the sea is shown as missed.
            var unexplored = Sea().First(p => !occupied.Contains(p) && p != miss);
            // Once the game is won, any space never struck and holding no ship shows MissNotFound.
            Assert.Equal(SeaCellState.MissNotFound, State(plugIn, unexplored.X, unexplored.Y));
        }

        [Fact]
        public async Task TheFortiethBombLosesAndShowsTheShipsNotFound()
        {
            var (window, plugIn) = await OpenAsync();
            using var _ = window;
            var mark = LogMark;
            // No "New game" is executed here; the test plays the game that is in place when the
            // grid opens.
            var ships = Ships(plugIn);
            var occupied = ships.SelectMany(s => s.OccupiedSpaces).ToList();

            var hit = occupied[0];
            Strike(window, hit);
            // One hit plus 38 misses uses 39 of the 40 bombs, so one bomb remains.
            foreach (var p in Sea().Where(p => !occupied.Contains(p)).Take(38))
                Strike(window, p);
            Assert.Equal(1, plugIn.BombsRemaining);
            Assert.DoesNotContain("You lose!", LogSince(mark));

            // Skips the 38 free spaces already struck, so this picks the 39th free space, which is
            // struck with the last bomb.
            var last = Sea().Where(p => !occupied.Contains(p)).Skip(38).First();
            Strike(window, last);

            Assert.Contains("Notification: You lose!", LogSince(mark));
            Assert.Equal(SeaCellState.Hit, State(plugIn, hit.X, hit.Y));
            // Every ship space except the one hit shows HitNotFound after the loss.
            Assert.All(occupied.Skip(1), p => Assert.Equal(SeaCellState.HitNotFound, State(plugIn, p.X, p.Y)));
            // Skip(39) passes over the 38 misses and the last bomb's space; every other free space
            // shows MissNotFound.
            Assert.All(Sea().Where(p => !occupied.Contains(p)).Skip(39), p => Assert.Equal(SeaCellState.MissNotFound, State(plugIn, p.X, p.Y)));
        }

        [Fact]
        public async Task ShipsLieAnywhereOnTheSeaUpToItsLastRowAndColumnWithoutOverlapping()
        {
            var (window, plugIn) = await OpenAsync();
            using var _ = window;
            var ends = new List<Int32Point>();

            // A hundred new games give the random placement many chances to put a ship's end on
            // column 9 and on row 9. The final checks require that each edge is reached at least
            // once.
            for (int game = 0; game < 100; game++)
            {
                window.Execute("New game");
                var ships = Ships(plugIn);
                var occupied = ships.SelectMany(s => s.OccupiedSpaces).ToList();
                Assert.Equal(17, occupied.Distinct().Count());
                Assert.All(occupied, p => Assert.InRange(p.X, 0, 9));
                Assert.All(occupied, p => Assert.InRange(p.Y, 0, 9));
                ends.AddRange(ships.Select(s => s.End));
            }

            Assert.Contains(ends, p => p.X == 9);
            Assert.Contains(ends, p => p.Y == 9);
        }
    }
}
