using System;
using SyreVan.Common;

namespace SyreVan
{
    public static class MathEx
    {
        public static double Distance(Point p1, Point p2)
        {
            return Math.Sqrt(DistanceSqrd(p1, p2));
        }

        public static double DistanceSqrd(Point p1, Point p2)
        {
            return DistanceSqrd(p1.X, p2.X, p1.Y, p2.Y);
        }

        /// <summary>The squared distance between (x1, y1) and (x2, y2); note the order of the arguments.</summary>
        public static double DistanceSqrd(double x1, double x2, double y1, double y2)
        {
            double dx = x2 - x1;
            double dy = y2 - y1;
            return dx * dx + dy * dy;
        }

        public static double RadianToDegree(double radians)
        {
            return radians * 180.0 / Math.PI;
        }
    }
}
