using System;
using SyreVan.Common;

namespace SyreVan
{
    public static class MathEx
    {
        public static double Distance(Point a, Point b)
        {
            return Math.Sqrt(DistanceSqrd(a, b));
        }

        public static double DistanceSqrd(Point a, Point b)
        {
            return DistanceSqrd(a.X, b.X, a.Y, b.Y);
        }

        public static double DistanceSqrd(double x1, double x2, double y1, double y2)
        {
            return (x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1);
        }
    }
}
