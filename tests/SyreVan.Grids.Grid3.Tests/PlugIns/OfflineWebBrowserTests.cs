/*
 * Writes a small whiteboard page into the offline browser's cache folder and opens a grid with the
 * whiteboard live cell and two buttons. It checks that each touch becomes a script call on the
 * headless browser, in touch order, and that the page's own handlers ran. It also checks that the
 * chosen pen colour is carried into the cell's resource path as a query.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.App.Headless;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.OfflineWebBrowser;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Grid3.Tests.Editing;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGridSet;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    public class OfflineWebBrowserTests
    {
        /// <summary>A whiteboard page of the test's own in the offline pages' folder: it keeps the pen colour it is given.</summary>
        private const string Whiteboard = "<html><body><script>var GridCommands = { Whiteboard: { Home: { " +
            "SetPenColorBlue: function () { document.body.setAttribute('data-pen', 'blue'); }, " +
            "Clear: function () { document.body.setAttribute('data-cleared', 'yes'); } } } };</script></body></html>";

        [Fact]
        public async Task TheWhiteboardsPenAndClearingGoToItsPageAndThePenIsKeptForTheNextPage()
        {
            _ = ProgramFixture.Root;
            // The page sits in a Whiteboard subfolder as index.html; CreateDirectory does nothing
            // if the folder exists, and WriteAllText replaces any page already there.
            var folder = Directory.CreateDirectory(Path.Combine(GridApp.DataStore.GetPath(ArchiveContentType.OfflineWebBrowserCache), "Whiteboard")).FullName;
            File.WriteAllText(Path.Combine(folder, "index.html"), Whiteboard);
            using var grids = await OpenAsync("Whiteboard", Grid("Start", Special("LiveCell", "OfflineWebBrowser.Whiteboard"),
                Button("Blue pen", Command("OfflineWebBrowser.Colour", ("colour", "Blue"))), Button("Clear", Command("OfflineWebBrowser.Clear"))));
            var cell = grids.Window.Viewer.Grid.Cells.Select(c => c.Content).OfType<OfflineWebBrowserLiveCellViewModel>().Single();
            // The whiteboard's browser, which the program's window gave the cell.
            var page = Assert.IsType<HeadlessGridView.HeadlessWhiteboard>(cell.PlugIn.WebBrowserControl).Browser;

            grids.Touch("Blue pen");
            grids.Touch("Clear");

            Assert.Equal(new[] { "GridCommands.Whiteboard.Home.SetPenColorBlue()", "GridCommands.Whiteboard.Home.Clear()" }, page.Scripts);
            // The Scripts list only records the calls, so this waits up to ten seconds until the
            // page's attributes show that both functions actually ran.
            Phones.WaitUntil(() => page.Page.Execute("document.body.getAttribute('data-pen') + ' ' + document.body.getAttribute('data-cleared')") == "blue yes", "The page told");
            Assert.Equal("?penColor=Blue", cell.GetResourcePath().Query);
        }
    }
}
