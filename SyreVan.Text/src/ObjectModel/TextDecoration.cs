/*
 * Enumerates three decoration values; Baseline is the default zero value.
 */
namespace SyreVan.Text.ObjectModel
{
    public enum TextDecoration
    {
        Baseline,
        Underline,
        None
    }
}
