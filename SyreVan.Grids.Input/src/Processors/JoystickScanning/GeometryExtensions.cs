/*
 * Geometry helpers: a rectangle's midpoint, its X and Y plus half its width and height, and the
 * Euclidean distance between two points.
 */
using System;
using SyreVan.Common;

namespace SyreVan.Grids.Input.Processors.JoystickScanning
{
    public static class GeometryExtensions
    {
        public static Point Centre(this Rect rect)
        {
            return new Point(rect.X + rect.Width / 2d, rect.Y + rect.Height / 2d);
        }

        public static double DistanceFrom(this Point p1, Point p2)
        {
            return Math.Sqrt(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2));
        }
    }
}
