/*
 * Text alignment options; Centre is a spelling alias equal to Center.
 */
namespace SyreVan.Text.ObjectModel
{
    public enum TextAlignment
    {
        Left,
        Right,
        Center,
        Justify,
        Centre = Center
    }
}
