/*
 * Opens a headless two-grid program, jumps into the grid that crashes on purpose, checks the log
 * for the reported exception, then jumps back to show the program kept running.
 */
using System.Threading.Tasks;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGrids;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    /// <summary>The grid that crashes the program on purpose (to try the crash reporting).</summary>
    public class DeliberateCrashTests
    {
        /// <summary>
        /// This string both keys the second grid and is the Jump.To target, so the two must stay
        /// equal.
        /// </summary>
        private const string CrashGrid = "E942F630-E892-441F-B94A-4FEDB236BD6C";

        [Fact]
        public async Task ShowingTheCrashGridThrowsTheTestingExceptionWhichIsReportedAndTheProgramGoesOn()
        {
            using var window = await PlugInGrids.OpenAsync(
                ("Start", Grid(1, 1, Cell(0, 0, "crash", Command("Jump.To", ("grid", CrashGrid))))),
                (CrashGrid, Grid(1, 1, Cell(0, 0, "back", Command("Jump.Back")))));
            // Taken after opening, so the log check sees only what the crash writes.
            var mark = LogMark;

            window.Execute("crash");
            Assert.Contains("TestingException: Deliberate crash, please ignore", LogSince(mark));

            // Succeeding here shows the crash left the window usable.
            window.Execute("back");
            Assert.Equal("Start", window.Viewer.Grid.Name);
        }
    }
}
