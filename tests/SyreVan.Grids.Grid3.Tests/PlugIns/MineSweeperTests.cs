using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.App.Headless;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.MineSweeper;
using SyreVan.Grids.Grid3.Tests.Editing;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGrids;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    /// <summary>Mine sweeper on a grid named "minesweeper": the plug-in lays the board out and deals the mines.</summary>
    public class MineSweeperTests
    {
        private record Space(int X, int Y, bool IsMine, int NeighbouringMines, string Visibility);

        /// <summary>The board as the plug-in holds it (where the mines lie is not shown until the game ends).</summary>
        private static List<Space> Board(MineSweeperPlugIn plugIn)
        {
            var board = (IEnumerable)typeof(MineSweeperPlugIn).GetField("_board", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(plugIn);
            object Get(object o, string name) => o.GetType().GetProperty(name).GetValue(o);
            return board.Cast<object>().Select(s => new Space((int)Get(s, "X"), (int)Get(s, "Y"), (bool)Get(s, "IsMine"), (int)Get(s, "NeighbouringMines"), Get(s, "Visibility").ToString())).ToList();
        }

        private static bool AreNeighbours(Space a, Space b) => a != b && Math.Abs(a.X - b.X) <= 1 && Math.Abs(a.Y - b.Y) <= 1;

        /// <summary>The spaces a sweep reveals: the space, and around each space without a mine beside it, its neighbours.</summary>
        private static HashSet<Space> Flood(List<Space> board, Space start)
        {
            var revealed = new HashSet<Space> { start };
            var todo = new Stack<Space>(revealed);
            while (todo.Count > 0)
            {
                var space = todo.Pop();
                if (space.NeighbouringMines == 0)
                    foreach (var n in board.Where(n => AreNeighbours(n, space) && revealed.Add(n)))
                        todo.Push(n);
            }
            return revealed;
        }

        /// <summary>A space of the board is the cell one column to its right (the first column holds the game's own cells).</summary>
        private static void Sweep(HeadlessGridWindow window, Space space) => window.Execute($"{space.X + 1},{space.Y}");

        private static async Task<(HeadlessGridWindow, MineSweeperPlugIn)> OpenAsync()
        {
            var window = await PlugInGrids.OpenAsync(("minesweeper", Grid(5, 4)));
            return (window, window.Viewer.PlugInManager.GetPlugIn<MineSweeperPlugIn>());
        }

        [Fact]
        public async Task ANewGameIsSweptWithFloodRevealFlaggedAndWonWhenEverySafeSpaceIsRevealed()
        {
            var (window, plugIn) = await OpenAsync();
            using var _ = window;
            var board = Board(plugIn);
            Assert.Equal(16, board.Count);
            Assert.Equal(3, board.Count(s => s.IsMine));
            Assert.Equal(3, plugIn.MineCount);

            // New game until a safe space lies with no mine beside it, and its flood reveal leaves safe spaces hidden.
            while (!board.Any(s => !s.IsMine && s.NeighbouringMines == 0) ||
                   Flood(board, board.First(s => !s.IsMine && s.NeighbouringMines == 0)).Count == board.Count(s => !s.IsMine))
            {
                window.Execute("0,3");
                board = Board(plugIn);
            }
            Assert.All(board, s => Assert.Equal(board.Count(n => n.IsMine && AreNeighbours(n, s)), s.NeighbouringMines));
            Assert.All(board, s => Assert.Equal("Hidden", s.Visibility));

            var mine = board.First(s => s.IsMine);
            window.Execute("0,1");
            Sweep(window, mine);
            Assert.Equal("Flagged", Board(plugIn).Single(s => s.X == mine.X && s.Y == mine.Y).Visibility);
            Assert.Equal(2, plugIn.MineCount);

            var open = board.First(s => !s.IsMine && s.NeighbouringMines == 0);
            var mark = LogMark;
            Sweep(window, open);
            board = Board(plugIn);
            Assert.All(board.Where(s => AreNeighbours(s, open)), s => Assert.Equal("Revealed", s.Visibility));
            Assert.DoesNotContain(board, s => s.IsMine && s.Visibility == "Revealed");

            foreach (var space in board.Where(s => !s.IsMine && s.Visibility != "Revealed"))
                Sweep(window, space);

            Assert.All(Board(plugIn), s => Assert.Equal("Revealed", s.Visibility));
            Assert.Contains("Notification: Congratulations! You win!", LogSince(mark));
        }

        [Fact]
        public async Task SweepingAMineLosesButTheFirstSweepOfAGameNeverDoes()
        {
            var (window, plugIn) = await OpenAsync();
            using var _ = window;
            int mark;
            List<Space> board;
            do
            {
                // A new game until the first sweep doesn't reveal every safe space at once (which wins).
                window.Execute("0,3");
                mark = LogMark;
                var first = Board(plugIn).First(s => s.IsMine);
                Sweep(window, first);
                board = Board(plugIn);
                var swept = board.Single(s => s.X == first.X && s.Y == first.Y);
                Assert.False(swept.IsMine);
                Assert.Equal("Revealed", swept.Visibility);
            }
            while (LogSince(mark).Contains("You win!"));

            Sweep(window, board.First(s => s.IsMine));

            Assert.All(Board(plugIn), s => Assert.Equal("Revealed", s.Visibility));
            var log = LogSince(mark);
            Assert.Contains("Notification: BOOM! You lose!", log);
            Assert.DoesNotContain("You win!", log);
        }

        [Fact]
        public async Task AFlagFixedOnStaysOnButNoMoreFlagsThanMinesArePlaced()
        {
            var (window, plugIn) = await OpenAsync();
            using var _ = window;
            var mark = LogMark;

            // Twice: the flag stays on (once: for one space).
            window.Execute("0,1");
            window.Execute("0,1");
            foreach (var space in Board(plugIn).Take(4))
                Sweep(window, space);

            Assert.Equal(3, Board(plugIn).Count(s => s.Visibility == "Flagged"));
            Assert.Equal(0, plugIn.MineCount);
            Assert.Contains("Notification: You cannot place any more flags!", LogSince(mark));
        }
    }
}
