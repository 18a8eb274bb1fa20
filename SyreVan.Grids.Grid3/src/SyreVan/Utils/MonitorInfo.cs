using SyreVan.Common;

namespace SyreVan.Utils
{
    /// <summary>
    /// A screen: its bounds and its work area (the bounds less task bars) in the desktop's (scaled) units, and its
    /// resolution, the same screen in physical pixels (the bounds where the screen is not scaled).
    /// </summary>
    public class MonitorInfo
    {
        public MonitorInfo(Int32Rect bounds, Int32Rect workArea, Int32Rect? resolution = null)
        {
            Bounds = bounds;
            WorkArea = workArea;
            Resolution = resolution ?? bounds;
        }

        public Int32Rect Resolution { get; }

        public Int32Rect Bounds { get; }

        public Int32Rect WorkArea { get; }
    }
}
