/*
 * An integer rectangle with edges, corners, area, centre and hit tests; the corners come back as
 * double-based Point values.
 */
using System;

namespace SyreVan.Common
{
    /// <summary>A rectangle of whole cells or pixels.</summary>
    public struct Int32Rect : IEquatable<Int32Rect>
    {
        public Int32Rect(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public static Int32Rect Empty => new Int32Rect(0, 0, 0, 0);

        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        /// <summary>
        /// Only a rectangle with both sizes zero counts as empty, so a 0-by-5 rectangle is not
        /// empty.
        /// </summary>
        public bool IsEmpty => Width == 0 && Height == 0;
        public Point TopLeft => new Point(X, Y);
        public Point TopRight => new Point(X + Width, Y);
        public Point BottomLeft => new Point(X, Y + Height);
        public Point BottomRight => new Point(X + Width, Y + Height);

        public int Left => X;
        public int Top => Y;
        public int Right => X + Width;
        public int Bottom => Y + Height;
        /// <summary>
        /// Width * Height is int arithmetic and can overflow for very large sizes.
        /// </summary>
        public int Area => Width * Height;
        /// <summary>
        /// Integer division rounds toward zero: X 1 with Width 5 gives a centre X of 3.
        /// </summary>
        public Int32Point GetCenter() => new Int32Point(X + Width / 2, Y + Height / 2);
        /// <summary>
        /// Touching edges do not count: (0,0,10,10) and (10,0,5,5) test 10 &lt; 10, which is false.
        /// </summary>
        public bool IntersectsWith(Int32Rect other) => other.X < Right && X < other.Right && other.Y < Bottom && Y < other.Bottom;

        public bool Contains(Int32Point point) => Contains(point.X, point.Y);

        /// <summary>
        /// Half-open on the right and bottom: (0,0,10,10) contains (9,9) but not (10,10), and a
        /// rectangle with zero or negative width contains nothing.
        /// </summary>
        public bool Contains(int x, int y) => x >= X && x < X + Width && y >= Y && y < Y + Height;

        public bool Equals(Int32Rect other) => X == other.X && Y == other.Y && Width == other.Width && Height == other.Height;
        public override bool Equals(object obj) => obj is Int32Rect other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(X, Y, Width, Height);
        public static bool operator ==(Int32Rect a, Int32Rect b) => a.Equals(b);
        public static bool operator !=(Int32Rect a, Int32Rect b) => !a.Equals(b);
        public override string ToString() => $"{X},{Y},{Width},{Height}";
    }
}
