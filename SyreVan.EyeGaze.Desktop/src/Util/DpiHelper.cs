using System.Runtime.InteropServices;

namespace SyreVan.UI
{
    /// <summary>
    /// The primary screen's resolution (dots per inch) and physical size, from Windows; where Windows can't tell
    /// (no screen), 96 dpi and an unknown (0) size.
    /// </summary>
    public static class DpiHelper
    {
        private const double DefaultDpi = 96.0;
        private static readonly Lazy<(double DpiX, double DpiY, int WidthMm, int HeightMm)> _screen = new(ReadScreen);

        public static double DpiX => _screen.Value.DpiX;
        public static double DpiY => _screen.Value.DpiY;

        /// <summary>Device pixels per WPF unit.</summary>
        public static double XRatio => DpiX / DefaultDpi;
        public static double YRatio => DpiY / DefaultDpi;
        public static double InverseXRatio => 1.0 / XRatio;
        public static double InverseYRatio => 1.0 / YRatio;

        /// <summary>The screen's width in millimetres, 0 when unknown.</summary>
        public static int PhysicalScreenWidth => _screen.Value.WidthMm;

        /// <summary>The screen's height in millimetres, 0 when unknown.</summary>
        public static int PhysicalScreenHeight => _screen.Value.HeightMm;

        /// <summary>A point in WPF units to device pixels.</summary>
        public static SyreVan.Common.Point AdjustPoint(SyreVan.Common.Point point) => new SyreVan.Common.Point(point.X * XRatio, point.Y * YRatio);

        /// <summary>A point in device pixels to WPF units.</summary>
        public static SyreVan.Common.Point AdjustPointInverse(SyreVan.Common.Point point) => new SyreVan.Common.Point(point.X * InverseXRatio, point.Y * InverseYRatio);

#if WINDOWS
        /// <summary>A point in WPF units to device pixels.</summary>
        public static System.Windows.Point AdjustPoint(System.Windows.Point point) => new System.Windows.Point(point.X * XRatio, point.Y * YRatio);

        /// <summary>A point in device pixels to WPF units.</summary>
        public static System.Windows.Point AdjustPointInverse(System.Windows.Point point) => new System.Windows.Point(point.X * InverseXRatio, point.Y * InverseYRatio);

        /// <summary>A rectangle in device pixels to WPF units.</summary>
        public static System.Windows.Rect AdjustRectInverse(SyreVan.Common.Int32Rect rect)
            => new System.Windows.Rect(rect.X * InverseXRatio, rect.Y * InverseYRatio, rect.Width * InverseXRatio, rect.Height * InverseYRatio);
#endif

        private static (double, double, int, int) ReadScreen()
        {
            try
            {
                var dc = GetDC(IntPtr.Zero);
                try
                {
                    return (GetDeviceCaps(dc, LogPixelsX), GetDeviceCaps(dc, LogPixelsY), GetDeviceCaps(dc, HorzSize), GetDeviceCaps(dc, VertSize));
                }
                finally
                {
                    ReleaseDC(IntPtr.Zero, dc);
                }
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                return (DefaultDpi, DefaultDpi, 0, 0);
            }
        }

        private const int HorzSize = 4;
        private const int VertSize = 6;
        private const int LogPixelsX = 88;
        private const int LogPixelsY = 90;

        [DllImport("user32.dll")] private static extern IntPtr GetDC(IntPtr window);
        [DllImport("user32.dll")] private static extern int ReleaseDC(IntPtr window, IntPtr dc);
        [DllImport("gdi32.dll")] private static extern int GetDeviceCaps(IntPtr dc, int index);
    }
}
