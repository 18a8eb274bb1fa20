/*
 * Corner style choices, numbered 0 to 2 in declaration order.
 */
namespace SyreVan.Grids.Storage.Grid3.Styles;

public enum CornerStyle
{
    Normal,
    TheGrid2,
    Rounded
}
