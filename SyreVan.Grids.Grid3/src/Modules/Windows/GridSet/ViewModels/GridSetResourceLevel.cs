/*
 * Three resource levels; User is zero, so it is the default.
 */
namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    public enum GridSetResourceLevel
    {
        User,
        GridSet,
        Grid
    }
}
