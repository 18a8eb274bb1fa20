using SyreVan.Common;

namespace SyreVan.EyeGaze.Util
{
    /// <summary>
    /// A rectangle scaled about the centre of an original one, e.g. the middle half of the screen.
    /// </summary>
    public class ScaledRect
    {
        public ScaledRect(Int32Rect originalRect, double monitorBoundsScale)
        {
            OriginalRect = new Rect(originalRect.X, originalRect.Y, originalRect.Width, originalRect.Height);
            var width = originalRect.Width * monitorBoundsScale;
            var height = originalRect.Height * monitorBoundsScale;
            ScaledBounds = new Rect(originalRect.X + (originalRect.Width - width) / 2, originalRect.Y + (originalRect.Height - height) / 2, width, height);
        }

        public Rect OriginalRect { get; }

        public Rect ScaledBounds { get; }

        public bool Contains(Point point)
        {
            return ScaledBounds.Contains(point);
        }

        /// <summary>
        /// Moves a point that lies outside the scaled rectangle onto the edge of the original rectangle;
        /// a point inside it stays.
        /// </summary>
        public Point SnapToOriginalRect(Point point)
        {
            var x = point.X < ScaledBounds.Left ? OriginalRect.Left : point.X > ScaledBounds.Right ? OriginalRect.Right : point.X;
            var y = point.Y < ScaledBounds.Top ? OriginalRect.Top : point.Y > ScaledBounds.Bottom ? OriginalRect.Bottom : point.Y;
            return new Point(x, y);
        }
    }
}
