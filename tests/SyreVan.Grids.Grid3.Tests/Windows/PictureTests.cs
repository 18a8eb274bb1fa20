/*
 * Drives the picture browser, the picture editor and picture suggestions through their view
 * models, the way a user would. Each test opens the Grid Editor on its own small grid set and
 * focuses one cell. It then acts through the home tab's picture commands and reads the result back
 * as the image bytes of that cell. Waiting is done by polling through ProgramWindows, because
 * windows open and results fill in on other threads. State that outlives a test is undone in
 * finally blocks: the search-host environment variable, entries added to the user's own pictures,
 * and the fake camera file.
 */
using System.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Picture.ViewModels;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Tests.Windows
{
    public class PictureTests
    {
        /// <summary>
        /// Two pictures with different bytes, so that an equality check shows which one a cell
        /// received.
        /// </summary>
        private static readonly byte[] Red = PictureSearchServer.Png(255, 0, 0);
        private static readonly byte[] Green = PictureSearchServer.Png(0, 255, 0);

        /// <summary>The editor over a grid set of the name, whose start grid has the cell Hello, focused.</summary>
        internal static async Task<(Modules.GridWindow.ViewModels.GridWindowViewModel, GridEditorViewModelBase, EditableCellViewModel)> EditHelloAsync(string gridSet)
        {
            // The grid set's start grid, Start, has a single cell at column 0, row 0 with the
            // caption Hello and no commands. ProgramWindows.EditNewCommandAsync also builds on
            // this helper.
            Tests.Editing.ProgramFixture.WriteGridSet(gridSet, ProgramWindows.GridSetSettings, ("Start", ProgramWindows.Grid((0, 0, "Hello", ""))));
            var (window, editor) = await ProgramWindows.OpenEditorAsync(gridSet + ".gridset");
            // Single throws unless exactly one cell sits at 0,0, which the one-cell grid above
            // guarantees.
            var hello = editor.Grid.Cells.Cast<EditableCellViewModel>().Single(c => c.Column == 0 && c.Row == 0);
            // The home tab's picture commands in these tests act on the cell that has focus.
            hello.IsSelected = CellSelectionType.Focus;
            return (window, editor, hello);
        }

        /// <summary>
        /// Returns null when the cell has no image, or when its image is not a DataSymbol. The
        /// tests read null as "no picture".
        /// </summary>
        private static byte[] Picture(EditableCellViewModel cell) => (cell.Content.CaptionAndImageContent.Image as DataSymbol)?.ImageData;

        [Fact]
        public async Task APictureFoundOnTheWebBecomesTheCellsPictureAndUndoTakesItAway()
        {
            // Only "red apple" contains the word apple, so the search below must find exactly one
            // result, and choosing it must give the cell Red.
            using var server = new PictureSearchServer(new Dictionary<string, byte[]> { ["red apple"] = Red, ["green pear"] = Green });
            var (window, editor, hello) = await EditHelloAsync("Picture search");
            using var _ = window;

            editor.HomeTab.PictureSuggestions.OpenPictureBrowserCommand.Execute(null);
            var browser = await ProgramWindows.WaitForAsync<PictureBrowserWindowViewModel>();
            var web = browser.Tabs.Items.OfType<WebSearchViewModel>().Single();
            browser.Tabs.SelectedTab = web;
            web.SearchBar.DisplaySearchText = "apple";
            web.SearchBar.SearchCommand.Execute(null);
            await ProgramWindows.WaitUntilAsync(() => web.ResultPanel.Results.Count > 0, "the web search found nothing");
            // The query has to reach the server exactly once, holding only the typed text.
            Assert.Equal(new[] { "apple" }, server.Searches);
            web.SelectedItem = Assert.Single(web.ResultPanel.Results);
            // With continuations run asynchronously, TrySetResult in the handler does not resume
            // this test inline on the thread that raised the event.
            var applied = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            // Subscribed before OK so the action is not missed. Preview actions are skipped, so
            // only the picture actually being applied completes the wait.
            editor.EditingContext.AfterActionExecuted += (_, e) => { if (!e.IsPreview) applied.TrySetResult(); };
            browser.OkCommand.Execute(null);
            await ProgramWindows.WaitForClosedAsync(browser);

            // Throws TimeoutException if no applied action arrives within 20 seconds.
            await applied.Task.WaitAsync(TimeSpan.FromSeconds(20));
            Assert.Equal(Red, Picture(hello));
            // Undoing that one action has to leave the cell with no picture at all.
            editor.EditingContext.UndoLastAction();
            Assert.Null(Picture(hello));
        }

        [Fact]
        public async Task ThePictureEditorGivesTheCellItsEditedPictureAndClosedWithoutOneLeavesIt()
        {
            var (window, editor, hello) = await EditHelloAsync("Picture editor");
            using var _ = window;
            // Red is set first, so there is a current picture for the picture editor to open with.
            editor.HomeTab.ChangeCellPictureCommand.Execute(new DataSymbol(Red, "red.png"));
            Assert.Equal(Red, Picture(hello));

            // The command is run on a pool thread and awaited only after the dialog has been
            // answered. This lets the test answer the dialog while the command is still under way.
            var editing = Task.Run(() => editor.HomeTab.PictureSuggestions.OpenPictureEditorCommand.Execute(null));
            var pictureEditor = await ProgramWindows.WaitForAsync<DialogWindowViewModel<ISymbol>>();
            Assert.Equal(Red, ((DataSymbol)pictureEditor.InitialValue).ImageData);
            // Green is given under the old file name red.png. The check that follows therefore
            // rests on the bytes, not on the name.
            await pictureEditor.ChooseAsync(new DataSymbol(Green, "red.png"));
            await editing;
            Assert.Equal(Green, Picture(hello));

            editing = Task.Run(() => editor.HomeTab.PictureSuggestions.OpenPictureEditorCommand.Execute(null));
            pictureEditor = await ProgramWindows.WaitForAsync<DialogWindowViewModel<ISymbol>>();
            // Closing the dialog without choosing must leave the Green picture chosen the first
            // time.
            await WindowManager.CloseAsync(pictureEditor);
            await editing;
            Assert.Equal(Green, Picture(hello));
        }

        [Fact]
        public async Task AWebSearchThatCannotReachTheServiceFindsNothingAndChoosesNothing()
        {
            // A port that was free a moment ago has nothing listening once the probe stops, so the
            // program's search fails to connect.
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            var closed = $"http://localhost:{((System.Net.IPEndPoint)probe.LocalEndpoint).Port}";
            probe.Stop();
            Environment.SetEnvironmentVariable("SYREVAN_PICTURE_SEARCH_HOST", closed);
            try
            {
                var (window, editor, hello) = await EditHelloAsync("Picture search unreachable");
                using var _ = window;
                editor.HomeTab.PictureSuggestions.OpenPictureBrowserCommand.Execute(null);
                var browser = await ProgramWindows.WaitForAsync<PictureBrowserWindowViewModel>();
                var web = browser.Tabs.Items.OfType<WebSearchViewModel>().Single();
                browser.Tabs.SelectedTab = web;
                web.SearchBar.DisplaySearchText = "apple";
                web.SearchBar.SearchCommand.Execute(null);
                // The browser has to report the failure through NoSearchResults rather than
                // showing an empty list silently.
                await ProgramWindows.WaitUntilAsync(() => web.NoSearchResults, "the failed search was not reported");
                Assert.Empty(web.ResultPanel.Results);

                // Closing without OK must leave the cell without a picture.
                await WindowManager.CloseAsync(browser);
                await ProgramWindows.WaitForClosedAsync(browser);
                Assert.Null(Picture(hello));
            }
            finally
            {
                // Cleared in finally so that later tests are not pointed at the closed port.
                Environment.SetEnvironmentVariable("SYREVAN_PICTURE_SEARCH_HOST", null);
            }
        }

        [Fact]
        public async Task APictureOfTheUsersOwnIsFoundByNameInTheSymbolsTab()
        {
            var (window, editor, hello) = await EditHelloAsync("My pictures");
            using var _ = window;
            // The concrete Locale is needed to reach the picture search sources and the user's
            // settings.
            var locale = (Framework.Locales.Locale)editor.EditingContext.Locale;
            var myPictures = locale.PictureSearch.AvailableSources.OfType<Framework.Symbols.MyPicturesPictureSearchSource>().Single();
            // The finally block removes every My pictures entry with the text sunflower, so later
            // tests do not see it.
            myPictures.AddEntry("sunflower", new DataSymbol(Green, "sunflower.png"));
            try
            {
                editor.HomeTab.PictureSuggestions.OpenPictureBrowserCommand.Execute(null);
                var browser = await ProgramWindows.WaitForAsync<PictureBrowserWindowViewModel>();
                var symbols = browser.Tabs.Items.OfType<SymbolTabViewModel>().Single();
                browser.Tabs.SelectedTab = symbols;
                symbols.SearchBar.DisplaySearchText = "sunflower";
                // The text is only typed and no search command is run. The results are polled
                // until a picture result shows up.
                await ProgramWindows.WaitUntilAsync(() => symbols.ResultPanel.Results.OfType<PictureSearchResultViewModel>().Any(), "the user's picture was not found");
                symbols.SelectedItem = symbols.ResultPanel.Results.OfType<PictureSearchResultViewModel>().First();
                browser.OkCommand.Execute(null);
                await ProgramWindows.WaitForClosedAsync(browser);
                await ProgramWindows.WaitUntilAsync(() => Picture(hello) != null, "the cell has no picture");
                Assert.Equal(Green, Picture(hello));
            }
            finally
            {
                // ToList takes a copy first, so that entries can be removed while the matches are
                // being walked.
                foreach (var picture in locale.Settings.MyPictures.Where(p => p.Text == "sunflower").ToList())
                    locale.Settings.MyPictures.Remove(picture);
            }
        }

        [Fact]
        public async Task APhotoTakenWithTheCameraBecomesTheCellsPicture()
        {
            // The camera is a PNG file in a Camera folder under the data folder. Its name without
            // the extension, "Picture browser camera", is the camera name chosen below.
            var camera = Path.Combine(Directory.CreateDirectory(Path.Combine(Tests.Editing.ProgramFixture.Root.DataFolder, "Camera")).FullName, "Picture browser camera.png");
            File.WriteAllBytes(camera, Green);
            try
            {
                var (window, editor, hello) = await EditHelloAsync("Picture camera");
                using var _ = window;
                editor.HomeTab.PictureSuggestions.OpenPictureBrowserCommand.Execute(null);
                var browser = await ProgramWindows.WaitForAsync<PictureBrowserWindowViewModel>();
                var photo = browser.Tabs.Items.OfType<WebCamViewModel>().Single();
                photo.SelectedCameraName = photo.CameraNames.Single(c => c.Value == "Picture browser camera");
                browser.Tabs.SelectedTab = photo;
                // Capturing only after the camera shows an image ensures there is a frame to take.
                await ProgramWindows.WaitUntilAsync(() => photo.WebCamImage != null, "the camera shows nothing");
                // Capturing closes the browser by itself, without OK, which is why the next step
                // waits for it to close.
                photo.CaptureCommand.Execute(null);
                await ProgramWindows.WaitForClosedAsync(browser);

                await ProgramWindows.WaitUntilAsync(() => Picture(hello) != null, "the cell has no picture");
                Assert.Equal(Green, Picture(hello));
            }
            finally
            {
                // Deleted whether or not the test passed, so no fake camera is left for other
                // tests.
                File.Delete(camera);
            }
        }

        [Fact]
        public async Task TheUsersOwnPictureIsSuggestedForACellOfItsNameAndTakenFromTheSuggestions()
        {
            Tests.Editing.ProgramFixture.WriteGridSet("Picture suggestions", ProgramWindows.GridSetSettings, ("Start", ProgramWindows.Grid((0, 0, "Sunflower", ""))));
            var (window, editor) = await ProgramWindows.OpenEditorAsync("Picture suggestions.gridset");
            using var _ = window;
            var locale = (Framework.Locales.Locale)editor.EditingContext.Locale;
            // The entry is added in lower case while the cell reads Sunflower, so the suggestion
            // has to match regardless of case.
            locale.PictureSearch.AvailableSources.OfType<Framework.Symbols.MyPicturesPictureSearchSource>().Single().AddEntry("sunflower", new DataSymbol(Green, "sunflower.png"));
            try
            {
                var sunflower = editor.Grid.Cells.Cast<EditableCellViewModel>().Single(c => c.Column == 0 && c.Row == 0);
                sunflower.IsSelected = CellSelectionType.Focus;
                var suggestions = editor.HomeTab.PictureSuggestions;
                // Items is copied with ToList before checking, since the suggestions may change on
                // another thread. The check "== true" treats a missing symbol or missing data as
                // no match.
                await ProgramWindows.WaitUntilAsync(() => suggestions.Items.ToList().Any(i => (i.ImageSymbol as DataSymbol)?.ImageData?.SequenceEqual(Green) == true), "the user's picture was not suggested");

                // The first suggestion holding image data is applied directly, without opening the
                // picture browser.
                suggestions.SetPictureCommand.Execute(suggestions.Items.First(i => i.ImageSymbol is DataSymbol).ImageSymbol);
                Assert.Equal(Green, Picture(sunflower));
            }
            finally
            {
                foreach (var picture in locale.Settings.MyPictures.Where(p => p.Text == "sunflower").ToList())
                    locale.Settings.MyPictures.Remove(picture);
            }
        }
    }
}
