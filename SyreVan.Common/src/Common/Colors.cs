/*
 * Named colours, built anew on each read. All are opaque except Transparent, which is white with
 * alpha 0, so Transparent != White even though their RGB parts match.
 */
namespace SyreVan.Common
{
    public static class Colors
    {
        public static Color Transparent => Color.FromArgb(0, 255, 255, 255);
        public static Color White => Color.FromRgb(255, 255, 255);
        public static Color Black => Color.FromRgb(0, 0, 0);
        public static Color Red => Color.FromRgb(255, 0, 0);
        public static Color Blue => Color.FromRgb(0, 0, 255);
        public static Color Yellow => Color.FromRgb(255, 255, 0);
        public static Color DarkGray => Color.FromRgb(169, 169, 169);
        public static Color LightGray => Color.FromRgb(211, 211, 211);
        public static Color LightGreen => Color.FromRgb(144, 238, 144);
        public static Color DarkGreen => Color.FromRgb(0, 100, 0);
    }
}
