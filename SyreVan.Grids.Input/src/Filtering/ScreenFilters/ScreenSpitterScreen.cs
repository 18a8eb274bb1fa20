/*
 * Identifies one of two screens, ScreenA or ScreenB.
 */
namespace SyreVan.Grids.Input.Filtering.ScreenFilters;

public enum ScreenSpitterScreen
{
    ScreenA,
    ScreenB
}
