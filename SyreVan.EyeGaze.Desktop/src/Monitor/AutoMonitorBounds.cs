using SyreVan.Common;

namespace SyreVan.EyeGaze.Monitor
{
    /// <summary>Places a manufacturer's monitor window in the area this program gives it.</summary>
    public static class AutoMonitorBounds
    {
        private const double AspectRatio = 4.0 / 3.0;

        /// <summary>
        /// The largest 4:3 rectangle, no larger than the maximum size, that fits the area: at the area's top left,
        /// or at its centre when <paramref name="centre"/> is set.
        /// </summary>
        public static Rect FitToRatio(Rect area, bool centre, double maxWidth, double maxHeight)
        {
            var width = Math.Min(Math.Min(area.Width, maxWidth), Math.Min(area.Height, maxHeight) * AspectRatio);
            var height = width / AspectRatio;
            if (!centre)
            {
                return new Rect(area.X, area.Y, width, height);
            }
            return new Rect(area.X + (area.Width - width) / 2, area.Y + (area.Height - height) / 2, width, height);
        }

        /// <summary>The rectangle shrunk by the margin on each side (never below zero size).</summary>
        public static Rect ApplyMargin(Rect rect, double margin)
        {
            return new Rect(rect.X + margin, rect.Y + margin, Math.Max(0, rect.Width - 2 * margin), Math.Max(0, rect.Height - 2 * margin));
        }
    }
}
