/*
 * Delegate that returns a text height from the text, font size, font family and available width.
 */
namespace SyreVan.Grids.Grid3.Modules.Windows.Notifications.ViewModels
{
    public delegate double CalculateTextHeightFunc(string text, double fontSize, string fontFamily, double availableWidth);
}
