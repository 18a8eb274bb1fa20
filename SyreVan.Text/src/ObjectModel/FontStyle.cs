/*
 * Font slant setting with two values: upright Normal or Italic.
 */
namespace SyreVan.Text.ObjectModel
{
    public enum FontStyle
    {
        Normal,
        Italic,
    }
}
