/*
 * Tests sharing grid sets to an online service and downloading them from it. The connector's API
 * host points at a local server object whose Bundles and BundleFiles dictionaries expose what was
 * uploaded. Each test instance starts its own server, and Dispose clears the stored credentials,
 * restores the previous host and stops the server. OpenAsync builds the shared-grid-sets window
 * directly from the explorer view, shows it and calls OnNavigated on its first tab to start the
 * listing. CloseAsync closes and disposes that window before the program window. The download test
 * uploads with a client of its own and goes through the add-grid-set browser.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.Util;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Grids.Grid3.Modules.Windows.SharedGridSets.ViewModels;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Grids.Storage.Synchronisation;
using SyreVan.Grids.Storage.Tests.Sync;

namespace SyreVan.Grids.Grid3.Tests.Windows.Users
{
    /// <summary>The user's grid sets shared on Online Grids, against the service's stand-in on this machine.</summary>
    public sealed class SharedGridSetsTests : IDisposable
    {
        private readonly OnlineGridsServer _server = new OnlineGridsServer();
        private readonly string _previousHost = OnlineGridsConnector.ApiHostOverride;

        public SharedGridSetsTests()
        {
            // Reads the fixture's Root only for its side effect, before the host override is set.
            _ = ProgramFixture.Root;
            OnlineGridsConnector.ApiHostOverride = _server.Address;
        }

        public void Dispose()
        {
            // Clears the credentials that the upload test sets, so they do not carry over into
            // later tests.
            GridApp.User.Accounts.OnlineGridsSettings.ResetCredentials();
            OnlineGridsConnector.ApiHostOverride = _previousHost;
            _server.Dispose();
        }

        private static async Task<(GridWindowViewModel Window, OnlineGridSetsWindowViewModel Shared, SharedGridSetsTabViewModel Tab)> OpenAsync()
        {
            var window = await ProgramWindows.OpenAsync("Sample.gridset", ActiveViewType.Explorer);
            var shared = new OnlineGridSetsWindowViewModel((GridExplorerViewModelBase)window.ActiveView);
            // The returned value is discarded; the test drives the window through its view model
            // rather than waiting on the show.
            _ = ProgramWindows.Manager.ShowBrowserWindow(shared, window);
            var tab = (SharedGridSetsTabViewModel)shared.Tabs.CurrentPage;
            // Called by hand to start loading the list, since the window is built here rather than
            // navigated to.
            tab.OnNavigated();
            return (window, shared, tab);
        }

        private static async Task CloseAsync(GridWindowViewModel window, OnlineGridSetsWindowViewModel shared)
        {
            await WindowManager.CloseAsync(shared);
            await ProgramWindows.WaitForClosedAsync(shared);
            shared.Dispose();
            window.Dispose();
        }

        [Fact]
        public async Task AGridSetSharedFromTheSharedGridSetsWindowIsUploadedAndListed()
        {
            await AccountsTests.SignUpAsync("robin@example.org", "secret", "Robin");
            // Sets the stored credentials that the window signs in with; the password is kept
            // encrypted, as in the account settings.
            GridApp.User.Accounts.OnlineGridsSettings.SetCredentials("robin@example.org", StringEncrypter.Encrypt("secret"));
            // Writes a grid set named Picnic with one grid, Start, holding a single cell.
            ProgramFixture.WriteGridSet("Picnic", ProgramWindows.GridSetSettings, ("Start", ProgramWindows.Grid((0, 0, "Sandwich", ""))));
            var (window, shared, tab) = await OpenAsync();
            try
            {
                // The add command becomes enabled only once the listing has finished, so the check
                // for no results waits on it.
                await ProgramWindows.WaitUntilAsync(() => tab.AddCommand.IsEnabled, "the shared grid sets were not listed");
                Assert.True(tab.NoSearchResults); // nothing shared yet

                tab.AddCommand.Execute(null);
                var select = Assert.IsType<SelectGridSetToShareTabViewModel>(shared.Tabs.CurrentPage);
                await ProgramWindows.WaitUntilAsync(() => select.ResultPanel.Results.Any(r => r.Caption == "Picnic"), "the user's grid sets are not listed");
                select.SelectedItem = select.ResultPanel.Results.First(r => r.Caption == "Picnic");
                // OK on the select page moves to the categories page, and a second OK after the
                // categories load moves to the details page.
                shared.OkCommand.Execute(null);

                var categories = Assert.IsType<EditSharedGridSetCategoriesTabViewModel>(shared.Tabs.CurrentPage);
                await ProgramWindows.WaitUntilAsync(() => !categories.IsLoading, "the categories did not load");
                shared.OkCommand.Execute(null);
                var details = Assert.IsType<SharedGridSetDetailsTabViewModel>(shared.Tabs.CurrentPage);
                details.GridSetDescription = "Food for a day out";
                Assert.False(details.CanSubmit); // the terms are not yet accepted
                details.IsTermsAccepted = true;
                details.SubmitCommand.Execute(null);
                // Answers Yes to the confirmation that sharing makes the grid set available to
                // anyone.
                await ProgramWindows.AnswerAsync(PlatformMessageBoxResult.Yes, saying: "Sharing this grid set will make it available to anyone");

                // Waits for exactly one bundle on the server and for the window to return to the
                // list tab. The form status message is included in the failure text.
                await ProgramWindows.WaitUntilAsync(() => _server.Bundles.Count == 1 && shared.Tabs.CurrentPage is SharedGridSetsTabViewModel, "nothing was shared: " + details.Form.Status?.Message);
                var bundle = _server.Bundles.Values.Single();
                // The bundle's metadata carries the grid set's name and the description typed on
                // the details page.
                Assert.Equal("Picnic", bundle.Element("DisplayName").Value);
                Assert.Equal("Food for a day out", bundle.Element("Description").Value);
                // Opens the uploaded archive from memory; the Start grid's grid.xml must be in it,
                // which shows the grid set's grids were packed.
                using (var zip = new ZipArchive(new MemoryStream(_server.BundleFiles.Values.Single())))
                    Assert.Contains(zip.Entries, e => e.FullName == "Grids/Start/grid.xml");

                tab.OnNavigated(); // back on the list
                // Waits until the list reloaded by OnNavigated shows the shared grid set.
                await ProgramWindows.WaitUntilAsync(() => tab.ResultPanel.Results.OfType<SharedGridSetResultViewModel>().Any(r => r.Caption == "Picnic"), "the shared grid set is not listed");
            }
            finally
            {
                await CloseAsync(window, shared);
            }
        }

        [Fact]
        public async Task AGridSetSharedOnOnlineGridsIsDownloadedFromTheGridSetBrowserIntoTheExplorer()
        {
            // Another member has shared a grid set.
            await AccountsTests.SignUpAsync("kim@example.org", "secret", "Kim");
            // Writes the grid set into a fresh temporary folder outside the user's grid sets, so
            // Garden can reach the explorer only by download.
            var file = ProgramFixture.WriteGridSetFile(Path.Combine(Directory.CreateTempSubdirectory("grid3-shared-").FullName, "Garden.gridset"),
                ProgramWindows.GridSetSettings, ("Start", ProgramWindows.Grid((0, 0, "Flowers", ""))));
            using (var data = System.IO.File.OpenRead(file))
                await new OnlineGridsClient(new OnlineGridsDevice { UniqueId = "kims" }, "kim@example.org", "secret")
                    .UploadGridBundleAsync(null, new GridSetItem("Garden.gridset"), data, "Plants and tools", new System.Collections.Generic.List<OnlineGridsGridBundleCategory>(), default, new Progress<int>());

            using var window = await ProgramWindows.OpenAsync("Sample.gridset", ActiveViewType.Explorer);
            var explorer = (GridExplorerViewModelBase)window.ActiveView;
            explorer.ExplorerMenu.AddGridSetCommand.Execute(null);
            var browser = await ProgramWindows.WaitForAsync<AddGridSetWindowViewModel>();
            try
            {
                var add = browser.Tabs.Items.OfType<AddGridSetTabViewModel>().Single();
                browser.Tabs.SelectedTab = add;
                // The community content command opens the tab that lists the service's shared grid
                // sets.
                add.CommunityContentCommand.Execute(null);
                var online = Assert.IsType<OnlineGridsTabViewModel>(browser.Tabs.CurrentPage);
                await ProgramWindows.WaitUntilAsync(() => online.ResultPanel.Results.OfType<SharedGridSetResultViewModel>().Any(r => r.Caption == "Garden"), "the shared grid set is not listed");
                online.SelectedItem = online.ResultPanel.Results.OfType<SharedGridSetResultViewModel>().First(r => r.Caption == "Garden");
                browser.OkCommand.Execute(null);
                var details = Assert.IsType<OnlineGridSetDetailsTabViewModel>(browser.Tabs.CurrentPage);
                details.SubmitCommand.Execute(null);

                // Two waits are needed. The details page must report a downloaded set and finish
                // submitting, then the explorer must list Garden with its import done. Only then
                // is the set opened from the user's grid sets.
                await ProgramWindows.WaitUntilAsync(() => details.DownloadedGridSet != null && !details.Form.IsSubmitting, "nothing was downloaded: " + details.Form.Status?.Message);
                await ProgramWindows.WaitUntilAsync(() => explorer.Pages.AllItemsIncludingFolderItems.OfType<GridSetItemViewModel>().Any(g => g.Name == "Garden" && !g.IsImporting), "Garden is not in the explorer");
                using var downloaded = GridApp.UserGridSets.OpenGridSet(GridApp.UserGridSets.GetGridSet("Garden"));
                // The downloaded set must hold exactly one grid, Start, which matches what was
                // uploaded.
                Assert.Equal(new[] { "Start" }, downloaded.Grids.Select(g => g.Name));
            }
            finally
            {
                await WindowManager.CloseAsync(browser);
                await ProgramWindows.WaitForClosedAsync(browser);
            }
        }

        [Fact]
        public async Task AUserWithoutALorladexAccountIsAskedToSignInAndSharesNothing()
        {
            // Cleared here as well, so this test does not depend on which test ran before it.
            GridApp.User.Accounts.OnlineGridsSettings.ResetCredentials();
            var (window, shared, tab) = await OpenAsync();
            try
            {
                // Without credentials the tab ends with no results; its text asks the user to sign
                // in, Add stays disabled and the server receives nothing.
                await ProgramWindows.WaitUntilAsync(() => tab.NoSearchResults, "the shared grid sets window did not answer");
                Assert.False(tab.IsValidUserForOnlineGrids);
                Assert.Contains("Sign in", tab.NoResultsText);
                Assert.False(tab.AddCommand.IsEnabled);
                Assert.Empty(_server.Bundles);
            }
            finally
            {
                await CloseAsync(window, shared);
            }
        }
    }
}
