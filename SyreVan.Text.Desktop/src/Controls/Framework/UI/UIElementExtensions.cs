/*
 * Adapts WPF TranslatePoint and BringIntoView to the shared Point and Rect types, converting
 * arguments in and results out.
 */
using SyreVan.Common;
using SyreVan.Drawing;
using System.Windows;

namespace SyreVan.Text.Controls.Framework.UI
{
    static class UIElementExtensions
    {
        /// <summary>
        /// Maps a point from element's coordinates into relativeTo's.
        /// </summary>
        public static SyreVan.Common.Point TranslatePoint(this UIElement element, SyreVan.Common.Point point, UIElement relativeTo)
            => element.TranslatePoint(point.ToWpfPoint(), relativeTo).ToCommonPoint();

        public static void BringIntoView(this FrameworkElement element, SyreVan.Common.Rect targetRectangle, bool animated = true)
            => element.BringIntoView(targetRectangle.ToWpfRect());
    }
}
