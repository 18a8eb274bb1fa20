/*
 * Three browser selection modes; Single is zero, so it is the default.
 */
namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
    public enum BrowserSelectionMode
    {
        Single,
        Multiple,
        Extended
    }
}
