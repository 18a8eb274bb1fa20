/*
 * Chooses where web browser link cells get their links; aliases share values 0 and 1, and
 * FocusedElement is 2.
 */
using SyreVan.Translation;

namespace SyreVan.Grids.Storage.Grid3.Grids;

public enum WebBrowserLinksSource
{
    [Translate("All links", "Web Browser")]
    WebPage = 0,
    [Translate("Preset links", "Web Browser")]
    JavaScriptQuery = 1,
    Automatic = WebPage, Selector = JavaScriptQuery,
    JavaScript = JavaScriptQuery, FocusedElement = 2
}
