namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
    public enum BrowserItemChosenResult
    {
        Continue,
        Cancel,
        None, Submit
    }
}
