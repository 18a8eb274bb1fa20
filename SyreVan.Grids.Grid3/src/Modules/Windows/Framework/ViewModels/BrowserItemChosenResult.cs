namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
    public enum BrowserItemChosenResult
    {
        Continue,
        Cancel,
        // None: nothing more on the page, the window closes with the choice; Submit: the page has gone on to the next page of the window, which stays open.
        None = Continue, Submit = Cancel
    }
}
