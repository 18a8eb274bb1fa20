/*
 * Selects the first or the last item, with two values.
 */
namespace SyreVan.Text.ObjectModel
{
    public enum TextBasePosition
    {
        First,
        Last
    }
}
