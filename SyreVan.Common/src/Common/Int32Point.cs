/*
 * A mutable pair of whole-number coordinates with value equality; ToString gives text such as
 * "3,-4", with no space.
 */
using System;

namespace SyreVan.Common
{
    public struct Int32Point : IEquatable<Int32Point>
    {
        public Int32Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public static Int32Point Zero => new Int32Point(0, 0);

        public int X { get; set; }

        public int Y { get; set; }

        public bool Equals(Int32Point other) => X == other.X && Y == other.Y;
        public override bool Equals(object obj) => obj is Int32Point other && Equals(other);
        /// <summary>
        /// HashCode.Combine is seeded per process, so hash values should not be stored or compared
        /// across runs.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(X, Y);
        public static bool operator ==(Int32Point a, Int32Point b) => a.Equals(b);
        public static bool operator !=(Int32Point a, Int32Point b) => !a.Equals(b);
        public override string ToString() => $"{X},{Y}";
    }
}
