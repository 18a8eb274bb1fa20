/*
 * Font weight setting with just two values, Normal and Bold.
 */
namespace SyreVan.Text.ObjectModel
{
    public enum FontWeight
    {
        Normal,
        Bold
    }
}
