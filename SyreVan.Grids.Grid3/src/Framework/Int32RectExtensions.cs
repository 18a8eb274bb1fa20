/*
 * Component-wise arithmetic on Int32Rect: Add sums and Minus subtracts X, Y, Width and Height
 * separately. For example, (10,20,100,50) plus (1,2,3,4) gives (11,22,103,54).
 */
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Framework
{
    public static class Int32RectExtensions
    {
        public static Int32Rect Add(this Int32Rect rect1, Int32Rect rect2)
        {
            return new Int32Rect(rect1.X + rect2.X, rect1.Y + rect2.Y, rect1.Width + rect2.Width, rect1.Height + rect2.Height);
        }

        public static Int32Rect Minus(this Int32Rect rect1, Int32Rect rect2)
        {
            return new Int32Rect(rect1.X - rect2.X, rect1.Y - rect2.Y, rect1.Width - rect2.Width, rect1.Height - rect2.Height);
        }
    }
}
