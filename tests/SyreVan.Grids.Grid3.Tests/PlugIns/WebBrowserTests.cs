/*
 * Drives the web browser plug-in against pages served by LocalWebSite. Each test sets the user's
 * home page or URL filters, opens a grid with the browser workspace, and waits through
 * ShowBrowserAsync until the window has given the plug-in a browser that is initialized. Touches
 * then run browser commands. Results are polled from the plug-in's Url and PageTitle, from the
 * user's settings, or from JavaScript run in the page. The tests cover speaking, favourites and
 * their icons, following links, URL filters, memoized elements, typed keys, reading mode and
 * heading navigation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using static SyreVan.Grids.Grid3.Tests.PlugIns.PlugInGridSet;

namespace SyreVan.Grids.Grid3.Tests.PlugIns
{
    public class WebBrowserTests
    {
        /// <summary>
        /// Keys are paths relative to the site's root, and every address below is built by
        /// prefixing site.Root.
        /// </summary>
        private static readonly Dictionary<string, string> Pages = new Dictionary<string, string>
        {
            ["garden.html"] = "<html><head><title>Garden news</title></head><body><h1>Garden news</h1><p>Roses are in bloom.</p><p><a href=\"weather.html\">Weather</a></p></body></html>",
            ["story.html"] = "<html><head><title>Story</title></head><body><nav><a href=\"garden.html\">Home</a></nav><article><h1>The fox</h1><p>The quick brown fox jumps over the lazy dog.</p></article><footer>Copyright</footer></body></html>",
            ["form.html"] = "<html><head><title>Sign up</title></head><body><input id=\"name\"></body></html>",
            ["weather.html"] = "<html><head><title>Weather</title></head><body><p>Sunny all week.</p></body></html>",
        };

        /// <summary>The browser cell's plug-in, once the program's window has given it its browser.</summary>
        private static async Task<WebBrowserPlugIn> ShowBrowserAsync(PlugInGridSet grids)
        {
            // Single requires exactly one browser page cell in the grid, and the plug-in is taken
            // from it.
            var plugIn = grids.Window.Viewer.Grid.Cells.Select(c => c.Content).OfType<WebBrowserPageViewModel>().Single().PlugIn;
            // The container is assigned by the window after the grid opens, so the test polls for
            // it before awaiting its initialization.
            Phones.WaitUntil(() => plugIn.WebBrowserContainer != null, "The browser");
            await plugIn.WebBrowserContainer.WaitUntilInitialized();
            return plugIn;
        }

        [Fact]
        public async Task APageIsOpenedSpokenKeptAsAFavouriteAndItsLinkFollowedAndBack()
        {
            using var site = new LocalWebSite(Pages);
            _ = ProgramFixture.Root;
            // The home page is blank, so the first page to load is the one touched below.
            GridApp.User.Settings.WebBrowserSettings.HomePage = "about:blank";
            using var grids = await OpenAsync("Browser", Grid("Start", Special("Workspace", "WebBrowser"), Special("AutoContent", "WebBrowser.Favourites"),
                Button("Garden", Command("WebBrowser.NavigateUrl", ("url", site.Root + "garden.html"))),
                Button("Read", Command("Action.Speak")),
                Button("Keep", Command("WebBrowser.InsertFavourite", ("location", "AddToEnd"))),
                Button("Next link", Command("WebBrowser.NextElement")), Button("Open link", Command("WebBrowser.ActivateElement")),
                Button("Back", Command("WebBrowser.Back"))));
            var browser = await ShowBrowserAsync(grids);

            grids.Touch("Garden");
            // Both the address and the title are awaited, so the page has loaded and is not just
            // being requested.
            Phones.WaitUntil(() => browser.Url == site.Root + "garden.html" && browser.PageTitle == "Garden news", "The page shown");

            grids.Touch("Read");
            // The spoken text joins the title, the paragraph and the link's text with ". ".
            Assert.True(ProgramFixture.WaitForLog("Speaking 'Garden news. Roses are in bloom. Weather'"), ProgramFixture.Log.ToString());

            grids.Touch("Keep");
            // Single with a predicate fails if the garden page was kept more than once or not at
            // all.
            var favourite = Assert.Single(GridApp.User.Settings.WebBrowserSettings.Favourites, f => f.Url == site.Root + "garden.html");
            Assert.Equal("Garden news", favourite.Caption);

            // Next link moves to the page's only link, Weather, which Open link then follows.
            grids.Touch("Next link");
            grids.Touch("Open link");
            Phones.WaitUntil(() => browser.Url == site.Root + "weather.html" && browser.PageTitle == "Weather", "The link followed");
            grids.Touch("Back");
            Phones.WaitUntil(() => browser.Url == site.Root + "garden.html", "Back");
        }
    
        [Fact]
        public async Task AnAllowedSiteWrittenInCapitalsOpens()
        {
            using var site = new LocalWebSite(Pages);
            _ = ProgramFixture.Root;
            var settings = GridApp.User.Settings.WebBrowserSettings;
            settings.HomePage = "about:blank";
            settings.UrlFilterType = WebBrowserUrlFilterType.Allow;
            // The filter is written in capitals while the address is lower case, so opening the
            // page shows that allow filters match regardless of case.
            settings.UrlFilters.Add("Garden.HTML");
            try
            {
                using var grids = await OpenAsync("Browser", Grid("Start", Special("Workspace", "WebBrowser"),
                    Button("Garden", Command("WebBrowser.NavigateUrl", ("url", site.Root + "garden.html")))));
                var browser = await ShowBrowserAsync(grids);

                grids.Touch("Garden");
                Phones.WaitUntil(() => browser.PageTitle == "Garden news", "The allowed page shown");
            }
            finally
            {
                // The filters are emptied and the type set back to Block after the test.
                settings.UrlFilters.Clear();
                settings.UrlFilterType = WebBrowserUrlFilterType.Block;
            }
        }

        [Fact]
        public async Task AFavouriteGetsTheIconItsPageLinksToBesideIt()
        {
            // Both files sit in a folder, and the page's icon link is relative to it.
            using var site = new LocalWebSite(new Dictionary<string, string>
            {
                ["news/today.html"] = "<html><head><title>Today</title><link rel=\"icon\" href=\"icon.ico\"></head><body><p>Rain.</p></body></html>",
                ["news/icon.ico"] = "icon",
            });
            _ = ProgramFixture.Root;
            GridApp.User.Settings.WebBrowserSettings.HomePage = site.Root + "news/today.html";
            using var grids = await OpenAsync("Browser", Grid("Start", Special("Workspace", "WebBrowser"), Special("AutoContent", "WebBrowser.Favourites"),
                Button("Keep", Command("WebBrowser.InsertFavourite", ("location", "AddToEnd")))));
            var browser = await ShowBrowserAsync(grids);
            Phones.WaitUntil(() => browser.PageTitle == "Today", "The page shown");

            grids.Touch("Keep");

            // The site's port and the page's folder are kept in the icon's address.
            var favourite = Assert.Single(GridApp.User.Settings.WebBrowserSettings.Favourites, f => f.Url == site.Root + "news/today.html");
            // The icon arrives after the favourite is added, so the test polls for its file.
            Phones.WaitUntil(() => favourite.FavIcon.File != null, "The favourite's icon");
            // The served body "icon" read back shows that the file came from the address the page
            // linked to.
            Assert.Equal("icon", new System.IO.StreamReader(favourite.FavIcon.File.GetStream()).ReadToEnd());
        }

        [Fact]
        public async Task AMemoizedElementWhoseIdCameBackInQuotesIsFoundWhileItIsOnThePage()
        {
            using var site = new LocalWebSite(Pages);
            _ = ProgramFixture.Root;
            GridApp.User.Settings.WebBrowserSettings.HomePage = site.Root + "garden.html";
            using var grids = await OpenAsync("Browser", Grid("Start", Special("Workspace", "WebBrowser")));
            var browser = await ShowBrowserAsync(grids);
            Phones.WaitUntil(() => browser.PageTitle == "Garden news", "The page shown");
            var page = browser.WebBrowserContainer.Browser;
            // The id comes from a helper that the program's script adds to elements, and it is
            // read from the script result.
            var id = (await page.ExecuteJavaScriptAsync("document.querySelector('h1')._grid_ensureId()")).Result;

            // The id is wrapped in literal double quotes before it is memoized.
            await page.SetMemoizedElementAsync("data-test-current", new HtmlElementReference(page.Identifier, "\"" + id + "\""));

            // Reading the element back must give the id without quotes, which shows the element
            // was found while still on the page.
            Assert.Equal(id, (await page.GetMemoizedElementAsync("data-test-current"))?.ElementID);
        }

        [Fact]
        public async Task KeysTypedIntoAPagesTextFieldGoThroughTheKeyboardLayout()
        {
            using var site = new LocalWebSite(Pages);
            _ = ProgramFixture.Root;
            GridApp.User.Settings.WebBrowserSettings.HomePage = site.Root + "form.html";
            using var grids = await OpenAsync("Browser", Grid("Start", Special("Workspace", "WebBrowser"),
                Button("Type", Command("ComputerControl.Keyboard", ("keystring", "Hi{backspace}{backspace}Yes")))));
            var browser = await ShowBrowserAsync(grids);
            Phones.WaitUntil(() => browser.PageTitle == "Sign up", "The page shown");
            var page = browser.WebBrowserContainer.Browser;
            // The field is focused first so the typed keys go into it.
            await page.ExecuteJavaScriptAsync("document.getElementById('name').focus()");

            grids.Touch("Type");

            // The first Result is the task's and the second is the script's value; the static
            // Equals compares it as an object with "Yes".
            Phones.WaitUntil(() => Equals("Yes", page.ExecuteJavaScriptAsync("document.getElementById('name').value").Result.Result), "The keys typed");
        }

        [Fact]
        public async Task ReadingModeShowsThePagesMainTextAlone()
        {
            using var site = new LocalWebSite(Pages);
            _ = ProgramFixture.Root;
            GridApp.User.Settings.WebBrowserSettings.HomePage = site.Root + "story.html";
            using var grids = await OpenAsync("Browser", Grid("Start", Special("Workspace", "WebBrowser"), Button("Reading mode", Command("WebBrowser.ReadingMode"))));
            var browser = await ShowBrowserAsync(grids);
            Phones.WaitUntil(() => browser.PageTitle == "Story", "The page shown");
            var page = browser.WebBrowserContainer.Browser;

            grids.Touch("Reading mode");

            // Reading mode marks the body with an attribute, which is read back as the string
            // "true".
            Assert.Equal("true", (await page.ExecuteJavaScriptAsync("document.body.getAttribute('data-grid-reading-mode')")).Result);
            // After reading mode, nav and footer are gone and the matched elements start with one
            // holding the page title, then the article's heading and paragraph.
            Assert.Equal("Story|The fox|The quick brown fox jumps over the lazy dog.",
                (await page.ExecuteJavaScriptAsync("Array.from(document.body.querySelectorAll('h1, p, nav, footer')).map(e => e.textContent).join('|')")).Result);
        }

        [Fact]
        public async Task NextAndPreviousHeadingMoveTheReadingCursorBetweenHeadingsPastARule()
        {
            using var site = new LocalWebSite(new Dictionary<string, string>
            {
                ["headings.html"] = "<html><head><title>Headings</title></head><body><h1>One</h1><p>text</p><hr><h2>Two</h2><p>more</p></body></html>",
            });
            _ = ProgramFixture.Root;
            GridApp.User.Settings.WebBrowserSettings.HomePage = site.Root + "headings.html";
            using var grids = await OpenAsync("Browser", Grid("Start", Special("Workspace", "WebBrowser"),
                Button("Next heading", Command("WebBrowser.NextHeading")), Button("Previous heading", Command("WebBrowser.PreviousHeading"))));
            var browser = await ShowBrowserAsync(grids);
            Phones.WaitUntil(() => browser.PageTitle == "Headings", "The page shown");
            var page = browser.WebBrowserContainer.Browser;
            // When nothing is highlighted, the empty-object fallback gives undefined instead of
            // throwing.
            async Task<object> Current() => (await page.ExecuteJavaScriptAsync("(document.querySelector('.grid-highlight-chunk') || {}).textContent")).Result;

            grids.Touch("Next heading");
            Assert.Equal("One", await Current());
            // The second press reaches Two, moving past the rule between the headings.
            grids.Touch("Next heading");
            Assert.Equal("Two", await Current());
            grids.Touch("Previous heading");
            Assert.Equal("One", await Current());
        }
    }
}
