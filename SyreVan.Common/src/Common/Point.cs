/*
 * A mutable double-precision point with exact value equality and vector arithmetic.
 */
using System;

namespace SyreVan.Common
{
    public struct Point : IEquatable<Point>
    {
        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public static Point Zero => new Point(0, 0);

        public double X { get; set; }

        public double Y { get; set; }

        /// <summary>
        /// Compares exact doubles, so a point with a NaN coordinate is not equal even to itself.
        /// </summary>
        public bool Equals(Point other) => X == other.X && Y == other.Y;
        public override bool Equals(object obj) => obj is Point other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(X, Y);
        public static bool operator ==(Point a, Point b) => a.Equals(b);
        public static bool operator !=(Point a, Point b) => !a.Equals(b);
        public static Point operator +(Point p, Vector v) => new Point(p.X + v.X, p.Y + v.Y);
        /// <summary>
        /// Subtracting two points gives the Vector between them: (5,3) - (2,1) is (3,2), and adding
        /// that to (2,1) gives (5,3) back.
        /// </summary>
        public static Vector operator -(Point a, Point b) => new Vector(a.X - b.X, a.Y - b.Y);
        public override string ToString() => $"{X},{Y}";
    }
}
