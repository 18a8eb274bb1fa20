/*
 * Mutable value type holding four edge distances; the constructor takes them in left, top, right,
 * bottom order.
 */
namespace SyreVan.Grids.Storage.Grid3.Grids
{
    public struct GridEdges
    {
        public GridEdges(double left, double top, double right, double bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public double Left;
        public double Right;
        public double Top;
        public double Bottom;
    }
}
