/*
 * Tests the grid explorer and the add-grid-set browser: listing and deleting grid sets, refusing
 * sets with a licence key or a newer file format, importing a file and copying a user's grid set.
 * Grid sets are built from the Settings and Grid XML templates and written with ProgramFixture.
 * OpenGridSetBrowserAsync opens the explorer and its add dialog and returns the window, which the
 * caller must dispose. Lists reports whether the explorer shows a grid set that has finished
 * importing, which lets tests poll until an added set has settled.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridExplorer;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;
using SyreVan.Grids.Grid3.Tests.Windows;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Services;
using SyreVan.Threading;

namespace SyreVan.Grids.Grid3.Tests.Editing
{
    public class GridExplorerTests
    {
        /// <summary>
        /// Settings is a format string. Its {0} places extra elements, such as LicenceKey or
        /// GridSetFileFormatVersion, inside GridSetSettings beside the start grid "Start".
        /// </summary>
        private const string Settings = "<GridSetSettings><StartGrid>Start</StartGrid>{0}</GridSetSettings>";
        /// <summary>
        /// A grid of one column and one row with no cells, used wherever a grid's contents do not
        /// matter.
        /// </summary>
        private const string Grid = "<Grid><ColumnDefinitions><ColumnDefinition /></ColumnDefinitions><RowDefinitions><RowDefinition /></RowDefinitions><Cells /></Grid>";

        [Fact]
        public async Task TheExplorerListsTheUsersGridSetsAndDeletesOne()
        {
            _ = ProgramFixture.Root;
            ProgramFixture.WriteGridSet("Spare", string.Format(Settings, ""), ("Start", Grid));
            await GridApp.SetCurrentGridSetAsync();
            using var window = new GridWindowViewModel();
            await window.SetActiveViewTypeAsync(ActiveViewType.Explorer);
            var explorer = Assert.IsAssignableFrom<GridExplorerViewModelBase>(window.ActiveView);

            GridSetItemViewModel[] items = null;
            // Polls up to 100 times, 50 ms apart (about 5 s), until both Sample and Spare are
            // listed. If they never appear, the assertions after the loop fail.
            for (int i = 0; i < 100 && (items == null || !items.Any(g => g.Name == "Sample") || !items.Any(g => g.Name == "Spare")); i++)
            {
                await Task.Delay(50);
                // The explorer's pages are read on the UI thread through the IDispatcher from the
                // global ServiceContainer. They are copied to an array so that the assertions do
                // not touch the live collection.
                items = ServiceContainer.GlobalInstance.GetService<IDispatcher>().InvokeOnUIThread(() => explorer.Pages.AllItemsIncludingFolderItems.OfType<GridSetItemViewModel>().ToArray());
            }
            Assert.Contains(items, g => g.Name == "Sample");
            var spare = Assert.Single(items, g => g.Name == "Spare");
            // The listed item carries the settings read from the file, so its start grid is the
            // "Start" written above.
            Assert.Equal("Start", spare.GridSetSettings.StartGrid);

            // Deleting removes the .gridset file from the grid sets folder and drops the set from
            // the storage list.
            explorer.DeleteGridSet(spare);
            Assert.False(File.Exists(Path.Combine(ProgramFixture.GridSetsFolder, "Spare.gridset")));
            Assert.DoesNotContain(GridApp.UserGridSets.GetGridSets(), g => g.DisplayName == "Spare");
        }

        [Fact]
        public void AGridSetKeyedToAProductLicenceIsRefused()
        {
            _ = ProgramFixture.Root;
            ProgramFixture.WriteGridSet("Product keyed", string.Format(Settings, "<LicenceKey>SOMEPRODUCT</LicenceKey>"), ("Start", Grid));

            // Opening through storage directly throws GridSetLicenceException for a set keyed to a
            // licence.
            Assert.Throws<GridSetLicenceException>(() => GridApp.UserGridSets.OpenGridSet(new GridSetItem("Product keyed.gridset")));
        }

        [Fact]
        public async Task OpeningALicenceKeyedGridSetFromTheExplorerLeavesNoGridSetOpen()
        {
            _ = ProgramFixture.Root;
            ProgramFixture.WriteGridSet("Keyed2", string.Format(Settings, "<LicenceKey>SOMEPRODUCT</LicenceKey>"), ("Start", Grid));
            await GridApp.SetCurrentGridSetAsync();
            using var item = new GridSetItemViewModel(new GridSetItem("Keyed2.gridset"));

            // When the set is activated from an explorer item, no exception reaches the caller.
            // Instead no grid set is current and the log records the refusal message.
            await item.OnActivated();

            Assert.Null(GridApp.CurrentGridSet);
            Assert.Contains("is not activated on this computer", ProgramFixture.Log.ToString());
        }

        [Fact]
        public async Task OpeningAGridSetOfANewerFileFormatFromTheExplorerLeavesTheOpenGridSetOpen()
        {
            _ = ProgramFixture.Root;
            // The set declares file format version 2. The test expects activation to leave Sample,
            // which was current before, still current.
            ProgramFixture.WriteGridSet("Newer format", string.Format(Settings, "<GridSetFileFormatVersion>2</GridSetFileFormatVersion>"), ("Start", Grid));
            await GridSetItemViewModel.SetCurrentGridSetAsync(new GridSetItem("Sample.gridset"));
            using var item = new GridSetItemViewModel(new GridSetItem("Newer format.gridset"));

            await item.OnActivated();

            Assert.Equal("Sample.gridset", GridApp.CurrentGridSet?.Name);
        }

        private static async Task<(GridWindowViewModel Window, GridExplorerViewModelBase Explorer, AddGridSetWindowViewModel Browser)> OpenGridSetBrowserAsync()
        {
            _ = ProgramFixture.Root;
            await GridApp.SetCurrentGridSetAsync();
            var window = new GridWindowViewModel();
            await window.SetActiveViewTypeAsync(ActiveViewType.Explorer);
            var explorer = (GridExplorerViewModelBase)window.ActiveView;
            // The add command opens the browser as a separate window, so its view model is waited
            // for.
            explorer.ExplorerMenu.AddGridSetCommand.Execute(null);
            return (window, explorer, await ProgramWindows.WaitForAsync<AddGridSetWindowViewModel>());
        }

        private static bool Lists(GridExplorerViewModelBase explorer, string name) =>
            explorer.Pages.AllItemsIncludingFolderItems.OfType<GridSetItemViewModel>().Any(g => g.Name == name && !g.IsImporting);

        [Fact]
        public async Task AGridSetFileChosenInTheGridSetBrowserIsAddedToTheExplorer()
        {
            _ = ProgramFixture.Root;
            // The file goes in a fresh temp folder outside the grid sets folder and holds two
            // grids, Start and Beach.
            var file = ProgramFixture.WriteGridSetFile(Path.Combine(Directory.CreateTempSubdirectory("grid3-import-").FullName, "Holiday.gridset"),
                string.Format(Settings, ""), ("Start", Grid), ("Beach", Grid));
            var (window, explorer, browser) = await OpenGridSetBrowserAsync();
            using var open = window;

            // The browse tab is selected, and its file dialog is answered with the file. The
            // browser window then closes once the import is accepted.
            var files = browser.Tabs.Items.OfType<BrowseGridSetTabViewModelBase>().Single();
            browser.Tabs.SelectedTab = files;
            files.BrowseCommand.Execute(null);
            await (await ProgramWindows.WaitForAsync<FileDialogViewModel>()).ChooseAsync(file);
            await ProgramWindows.WaitForClosedAsync(browser);

            await ProgramWindows.WaitUntilAsync(() => Lists(explorer, "Holiday"), "Holiday is not in the explorer");
            using var imported = GridApp.UserGridSets.OpenGridSet(new GridSetItem("Holiday.gridset"));
            // Grid names are sorted before comparing, so the order in which the set lists them
            // does not matter.
            Assert.Equal(new[] { "Beach", "Start" }, imported.Grids.Select(g => g.Name).OrderBy(n => n));
            // Importing copies the file; the chosen source file stays where it was.
            Assert.True(File.Exists(file));
        }

        [Fact]
        public async Task AFileThatIsNotAGridSetIsRefusedAndTheBrowserStaysOpen()
        {
            _ = ProgramFixture.Root;
            var file = Path.Combine(Directory.CreateTempSubdirectory("grid3-import-").FullName, "Notes.gridset");
            // The file has a .gridset name but plain text content.
            File.WriteAllText(file, "shopping: milk, bread");
            var (window, _, browser) = await OpenGridSetBrowserAsync();
            using var open = window;

            var files = browser.Tabs.Items.OfType<BrowseGridSetTabViewModelBase>().Single();
            browser.Tabs.SelectedTab = files;
            files.BrowseCommand.Execute(null);
            await (await ProgramWindows.WaitForAsync<FileDialogViewModel>()).ChooseAsync(file);
            // The refusal appears as a message box whose text names the file, and it is answered
            // with OK.
            await ProgramWindows.AnswerAsync(Grid3.Framework.UI.PlatformMessageBoxResult.OK, saying: "'Notes.gridset' is not a grid set");

            // The browser stays open after the refusal, so the test must close it itself and wait
            // until it has gone.
            Assert.Contains(ProgramWindows.Manager.OpenWindows, w => w.ViewModel == browser);
            Assert.Null(GridApp.UserGridSets.GetGridSet("Notes"));
            await Modules.Windows.Framework.Services.WindowManager.CloseAsync(browser);
            await ProgramWindows.WaitForClosedAsync(browser);
        }

        [Fact]
        public async Task AGridSetCopiedFromTheUsersGridSetsIsAddedUnderANewNameBesideItsSource()
        {
            _ = ProgramFixture.Root;
            ProgramFixture.WriteGridSet("Copy source", string.Format(Settings, ""), ("Start", Grid), ("Food", Grid));
            var (window, explorer, browser) = await OpenGridSetBrowserAsync();
            using var open = window;
            // This snapshot lets the new set be found by difference later, because its name is not
            // known in advance.
            var before = GridApp.UserGridSets.GetGridSets().Select(g => g.DisplayName).ToList();

            var copy = browser.Tabs.Items.OfType<CopyGridSetTabViewModel>().Single();
            browser.Tabs.SelectedTab = copy;
            // The copy tab first lists users. The first user is chosen and OK moves on to that
            // user's grid sets.
            await ProgramWindows.WaitUntilAsync(() => copy.ResultPanel.Results.OfType<UserCategoryResultViewModel>().Any(), "no users listed");
            copy.SelectedItem = copy.ResultPanel.Results.OfType<UserCategoryResultViewModel>().First();
            browser.OkCommand.Execute(null);
            await ProgramWindows.WaitUntilAsync(() => copy.ResultPanel.Results.Any(r => r.Caption == "Copy source"), "the user's grid sets are not listed");
            copy.SelectedItem = copy.ResultPanel.Results.First(r => r.Caption == "Copy source");
            browser.OkCommand.Execute(null);
            // After "Copy source" is chosen, a GridSetsCollectionViewModel page opens, and
            // submitting it performs the copy and closes the browser.
            await ProgramWindows.WaitUntilAsync(() => browser.Tabs.CurrentPage is GridSetsCollectionViewModel, "the copy page did not open");
            ((GridSetsCollectionViewModel)browser.Tabs.CurrentPage).SubmitCommand.Execute(null);
            await ProgramWindows.WaitForClosedAsync(browser);

            var addedSets = GridApp.UserGridSets.GetGridSets().Select(g => g.DisplayName).Except(before).ToList();
            // Exactly one new set must exist. On failure the message lists what was added,
            // followed by the fixture's log.
            Assert.True(addedSets.Count == 1, string.Join(", ", addedSets) + Environment.NewLine + ProgramFixture.Log);
            var added = addedSets[0];
            // The copy's name begins with the source's name, and both must be listed in the
            // explorer.
            Assert.StartsWith("Copy source", added);
            await ProgramWindows.WaitUntilAsync(() => Lists(explorer, added) && Lists(explorer, "Copy source"), "the copy is not in the explorer beside its source");
            using var copied = GridApp.UserGridSets.OpenGridSet(GridApp.UserGridSets.GetGridSet(added));
            Assert.Equal(new[] { "Food", "Start" }, copied.Grids.Select(g => g.Name).OrderBy(n => n));
        }
    }
}
