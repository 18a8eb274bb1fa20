/*
 * Opens a two-cell grid that has no writing area and checks that the viewer falls back to the
 * no-workspace plug-in. Each writing cell is then run, and the test waits for the program log to
 * show the text spoken: the inserted text for one cell and the cell's own caption for the other.
 */
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.NoWorkspace;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGrids;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    /// <summary>A grid without a writing area: what its cells would write is spoken instead.</summary>
    public class NoWorkspaceTests
    {
        [Fact]
        public async Task WritingCellsSpeakTheirTextOrCaptionWhenTheGridHasNoWritingArea()
        {
            using var window = await PlugInGrids.OpenAsync(("Talk", Grid(2, 1,
                Cell(0, 0, "weather", Command("Action.InsertText", ("text", PlugInGridSet.TextParameter("lovely weather")))),
                Cell(1, 0, "see you later", Command("Action.InsertCellText")))));
            Assert.IsType<NoWorkspacePlugin>(window.Viewer.CurrentWorkspacePlugIn);
            // Only the log written after this mark is searched, so speech logged by earlier tests
            // can't satisfy either wait.
            var mark = LogMark;

            window.Execute("weather");
            Assert.True(WaitForLogSince(mark, "Speaking 'lovely weather'"), LogSince(mark));
            window.Execute("see you later");
            Assert.True(WaitForLogSince(mark, "Speaking 'see you later'"), LogSince(mark));
        }
    }
}
