/*
 * Describes the host that lays out and draws text runs: measure and arrange, actual size, and
 * conversion of points to and from the screen. TextRunView relies on it for run height, screen
 * mapping and bringing the cursor into view, and casts it to FrameworkElement to read font
 * settings.
 */
namespace SyreVan.Text.Controls.Views
{
    using System.Windows;
    using SyreVan.Common;
    using SyreVan.Drawing;
    using SyreVan.Text.ObjectModel;

    interface ISymbolRunView
    {
        object DataContext { get; }
        Common.Size DesiredSize { get; }
        double ActualWidth { get; }
        double ActualHeight { get; }

        void Measure(Common.Size availableSize);
        void Arrange(Common.Rect finalRect);
        void UpdateCursor();
        void BringCursorIntoView(TextRunView cursorOwner);
        void BringIntoView(Common.Rect targetRect);

        Common.Point PointFromScreen(Common.Point point);
        Common.Point PointToScreen(Common.Point point);
    }
}
