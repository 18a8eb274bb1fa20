/*
 * Checks that a font picked in the fonts window, found by an upper-case search of its name,
 * becomes the selected cell's font in the editor's style tab.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.Windows.Font.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

namespace SyreVan.Grids.Grid3.Tests.Windows
{
    public class FontTests
    {
        [Fact]
        public async Task AFontFoundInTheFontsWindowBecomesTheCellsFont()
        {
            var (window, editor, _) = await PictureTests.EditHelloAsync("Fonts");
            using var __ = window;

            // The font entry whose value is null opens the fonts window.
            editor.StyleTab.FontFamilies.Single(i => i.Value == null).Command.Execute(null);
            var fonts = await ProgramWindows.WaitForAsync<SingleTabBrowserWindowViewModel>(w => w.Tabs.CurrentPage is FontsTabViewModel);
            var tab = (FontsTabViewModel)fonts.Tabs.CurrentPage;
            await ProgramWindows.WaitUntilAsync(() => tab.ResultPanel.Results.Count > 0, "the computer's fonts are not listed");
            // The last listed font is taken, as any font the computer lists serves; searching for
            // it in capitals shows that the search ignores case.
            var font = tab.ResultPanel.Results.Last().Caption;
            tab.SearchBar.DisplaySearchText = font.ToUpperInvariant();
            await ProgramWindows.WaitUntilAsync(() => tab.ResultPanel.Results.Select(r => r.Caption).Contains(font), "the search did not find the font");
            Assert.All(tab.ResultPanel.Results, r => Assert.Contains(font, r.Caption, System.StringComparison.OrdinalIgnoreCase));
            tab.SelectedItem = tab.ResultPanel.Results.First(r => r.Caption == font);
            fonts.OkCommand.Execute(null);
            await ProgramWindows.WaitForClosedAsync(fonts);

            await ProgramWindows.WaitUntilAsync(() => editor.StyleTab.FontFamilies.SelectedValue == font, "the cell has not the font chosen");
        }
    }
}
