/*
 * Tests Find word in the viewer: a grid set is written with Start jumping to a Food grid of two
 * words, apple is searched for, and its route and Show me are checked. Show me dims every cell but
 * the next one on the way; the test activates each lit cell with a touch until no cell is dimmed.
 * Cells, Cell and Activate read and touch whatever grid the viewer currently shows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.FindWord.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Grids.Storage.Grid3.UserSettings;

namespace SyreVan.Grids.Grid3.Tests.Windows
{
    public class FindWordTests
    {
        [Fact]
        public async Task FindWordListsTheWayToAWordAndShowMeTakesTheViewerToItsGrid()
        {
            _ = ProgramFixture.Root;
            // Start has Food at 0,0 jumping to the Food grid; Food has apple at 0,0 and pear at
            // 1,0, both inserting their text.
            ProgramFixture.WriteGridSet("Find word", ProgramWindows.GridSetSettings,
                ("Start", ProgramWindows.Grid((0, 0, "Food", "<Command ID=\"Jump.To\"><Parameter Key=\"grid\">Food</Parameter></Command>"))),
                ("Food", ProgramWindows.Grid((0, 0, "apple", "<Command ID=\"Action.InsertCellText\" />"), (1, 0, "pear", "<Command ID=\"Action.InsertCellText\" />"))));
            using var window = await ProgramWindows.OpenAsync("Find word.gridset", ActiveViewType.Viewer);
            var viewer = (GridViewerViewModelBase)window.ActiveView;
            Assert.Equal("Start", viewer.Grid.Name);

            viewer.Menu.ShowFindWordWindowCommand.Execute(null);
            var find = await ProgramWindows.WaitForAsync<SingleTabBrowserWindowViewModel>(w => w.Tabs.CurrentPage is FindWordTabViewModel);
            var tab = (FindWordTabViewModel)find.Tabs.CurrentPage;
            tab.SearchBar.DisplaySearchText = "apple";
            tab.SearchBar.SearchCommand.Execute(null);
            await ProgramWindows.WaitUntilAsync(() => tab.ResultPanel.Results.Count > 0, "apple was not found");

            var apple = Assert.IsType<FindWordResultViewModel>(Assert.Single(tab.ResultPanel.Results));
            // Only the first two steps of the route are compared: Home, then Food.
            Assert.Equal(new[] { "Home", "Food" }, apple.Route.Take(2).Select(c => c.Content.CaptionAndImageContent.Caption));
            tab.SelectedItem = apple;
            tab.ShowMeCommand.Execute(null);
            await ProgramWindows.WaitForClosedAsync(find);

            // Show me lights the way: on each grid every cell but the next one on the way is dimmed until it is used.
            await ProgramWindows.WaitUntilAsync(() => Cells(viewer).Where(c => c.IsDimmedByShowMe).Count() == 5, "Start was not dimmed but for Food");
            Assert.False(Cell(viewer, "Food").IsDimmedByShowMe);
            Activate(viewer, Cell(viewer, "Food"));
            await ProgramWindows.WaitUntilAsync(() => viewer.Grid?.Name == "Food" && Cell(viewer, "pear").IsDimmedByShowMe, "Food was not shown with pear dimmed");
            Assert.False(Cell(viewer, "apple").IsDimmedByShowMe);
            Activate(viewer, Cell(viewer, "apple"));
            // Using the word ends Show me, so no cell stays dimmed.
            await ProgramWindows.WaitUntilAsync(() => !Cells(viewer).Any(c => c.IsDimmedByShowMe), "the way stayed lit after the word");
        }

        private static IEnumerable<CellViewModel> Cells(GridViewerViewModelBase viewer) => viewer.Grid.Cells.OfType<CellViewModel>();

        /// <summary>
        /// Cells without caption content give null rather than throw; Single fails if no cell or
        /// several cells carry the caption.
        /// </summary>
        private static CellViewModel Cell(GridViewerViewModelBase viewer, string caption) => Cells(viewer).Single(c => c.Content.CaptionAndImageContent?.Caption == caption);

        /// <summary>
        /// Activates the cell's commands as a touch would, with a new touch method passed both for
        /// getting the commands and for running them.
        /// </summary>
        private static void Activate(GridViewerViewModelBase viewer, CellViewModel cell)
        {
            var touch = new TouchAccessMethod();
            viewer.ActivateCommands(cell.GetCommands(null, touch).ToList(), cell, null, touch);
        }
    }
}
