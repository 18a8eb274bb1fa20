/*
 * Switches a web page into or out of reading mode and tracks the state in a data attribute on the
 * document body. Enabling injects the readability script and calls a page function with the cell
 * style's font, size and colours. Disabling, or a failed enable, reloads the page. ToggleAsync
 * returns whether reading mode is on afterwards.
 */
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Services;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.WebBrowser.ReadingMode
{
    internal static class ReadingModeManager
    {
        public const string
            FontFileExtension = ".g3ttf";

        public static async Task<bool> ToggleAsync(ToggleAction action, IWebBrowserControl webBrowser, ICellStyle style, Theme theme)
        {
            var enabled = await webBrowser.EvaluateJavaScriptAsync<bool>(@"document.body.getAttribute('data-grid-reading-mode') === 'true'");

            // If the page is already in the requested state, nothing changes and the current state
            // is returned.
            if (((action == ToggleAction.Enable) && enabled) ||
                ((action == ToggleAction.Disable) && !enabled))
                return enabled;

            if (!enabled)
            {
                if (await EnableReadingModeAsync(webBrowser, style, theme))
                {
                    // The page is marked only after a successful enable, so a failed attempt still
                    // reads as disabled on the next toggle.
                    await webBrowser.EvaluateJavaScriptAsync(@"document.body.setAttribute('data-grid-reading-mode', 'true')");
                    return true;
                }

                return false;
            }

            webBrowser.Reload();
            return false;
        }

        private static async Task<bool> EnableReadingModeAsync(IWebBrowserControl webBrowser, ICellStyle style, Theme theme)
        {
            await webBrowser.EvaluateJavaScriptAsync(ReadingModeJS);

            var translatedFontFamily = ThemeInfo.ResolveFontFamily(style.FontFamily, theme);

            // Stays the JavaScript literal null unless the font is one of the platform's resource
            // fonts; in that case a quoted web font address with the encoded family name is built.
            var webFontUrl = "null";
            if (ServiceContainer.GlobalInstance.GetService<IPlatformSettings>().ResourceFontFamilies.Contains(translatedFontFamily))
                webFontUrl = $"'https://typefaces.example/{WebUtility.UrlEncode(translatedFontFamily)}{FontFileExtension}'";

            // Backslashes are doubled before quotes are escaped, so the added escape characters
            // are not doubled again; the result goes inside a single-quoted JavaScript string.
            var escapedFontFamily = translatedFontFamily?.Replace("\\", "\\\\").Replace("'", "\\'");

            if (!await webBrowser.EvaluateJavaScriptAsync<bool>(
                $"window._grid_enableReadingMode('{escapedFontFamily}', {style.FontSize.ToString(CultureInfo.InvariantCulture)}, " +
                $"'{ToHex(style.BackgroundColor)}', '{ToHex(style.FontColor)}', {webFontUrl})"))
            {
                Notification.Enqueue(StringTranslator.T("Reading mode cannot be enabled for this page.", "Web Browser"), new LibrarySymbol("[GRID3X]page_simple.wmf"), CommandCategories.WebBrowser.DefaultColour);
                webBrowser.Reload();
                return false;
            }

            return true;
        }

        private static string ToHex(Color color)
        {
            return color.ToHtmlColor().Substring(0, 7); // don't include the alpha value
        }

        /// <summary>
        /// Loaded once with the class and evaluated before each enable call.
        /// </summary>
        private static readonly string ReadingModeJS = WebBrowserPlugIn.LoadScript("Readability");
    }
}
