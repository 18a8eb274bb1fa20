using System;
using System.Windows;
using System.Windows.Media;
using SyreVan.EyeGaze.Monitor;
using SyreVan.ComponentModel;

namespace SyreVan.UI
{
    public static class DrawingExtensions
    {
        public static Point ToWinPoint(this SyreVan.Common.Point point) => new Point(point.X, point.Y);

        public static Point Scale(this Point point, double scale) => new Point(point.X * scale, point.Y * scale);

        public static Point Add(this Point point, Point offset) => new Point(point.X + offset.X, point.Y + offset.Y);

        /// <summary>The rectangle shrunk on each side by a part (0 to 0.5) of its width and height.</summary>
        public static Rect AddMarginFromPercentage(this Rect rect, double percentage)
        {
            var x = rect.Width * percentage;
            var y = rect.Height * percentage;
            return new Rect(rect.X + x, rect.Y + y, Math.Max(0, rect.Width - 2 * x), Math.Max(0, rect.Height - 2 * y));
        }

        /// <summary>Clips what is drawn until the returned token is disposed.</summary>
        public static IDisposable Clip(this DrawingContext context, Geometry clip)
        {
            context.PushClip(clip);
            return new DisposeAction(context.Pop);
        }

        /// <summary>Draws with the opacity until the returned token is disposed.</summary>
        public static IDisposable Opacity(this DrawingContext context, double opacity)
        {
            context.PushOpacity(opacity);
            return new DisposeAction(context.Pop);
        }
    }

    /// <summary>The brushes (from the application's resources) that show how good a measured position is.</summary>
    public static class MonitorInfoQualityWindowsColors
    {
        public static Brush ToQualityBrush(MonitorInfoQuality quality)
        {
            var key = quality switch
            {
                MonitorInfoQuality.Good => "EgGreen",
                MonitorInfoQuality.Acceptable => "EgOrange",
                _ => "EgRed",
            };
            return (Brush)Application.Current.Resources[key];
        }
    }
}
