/*
 * A mutable double-precision rectangle with edges, corners, hit tests, growth, moves and union.
 * Right and Bottom are X + Width and Y + Height, so with a negative size they lie left of or above
 * X and Y.
 */
using System;

namespace SyreVan.Common
{
    /// <summary>A rectangle in device-independent units. Its size may be negative.</summary>
    public struct Rect : IEquatable<Rect>
    {
        public Rect(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public Rect(Point location, Size size) : this(location.X, location.Y, size.Width, size.Height)
        {
        }

        public static Rect Empty => new Rect(0, 0, 0, 0);

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        public double Left => X;
        public double Top => Y;
        public double Right => X + Width;
        public double Bottom => Y + Height;

        public Point Location
        {
            get => new Point(X, Y);
            set { X = value.X; Y = value.Y; }
        }

        public Size Size
        {
            get => new Size(Width, Height);
            set { Width = value.Width; Height = value.Height; }
        }

        public Point TopLeft => new Point(Left, Top);
        public Point TopRight => new Point(Right, Top);
        public Point BottomLeft => new Point(Left, Bottom);
        public Point BottomRight => new Point(Right, Bottom);

        /// <summary>
        /// Any rectangle with both sizes zero is empty wherever it sits, and Union then ignores it.
        /// </summary>
        public bool IsEmpty => Width == 0 && Height == 0;

        /// <summary>
        /// Edges are inclusive, unlike Int32Rect.Contains, so (0,0,10,10) contains (10,10).
        /// </summary>
        public bool Contains(double x, double y) => x >= Left && x <= Right && y >= Top && y <= Bottom;

        public bool Contains(Point point) => Contains(point.X, point.Y);

        /// <summary>
        /// Only the top-left and bottom-right corners are tested; for a non-negative size, both
        /// being inside means the whole rectangle is inside.
        /// </summary>
        public bool Contains(Rect rect) => Contains(rect.TopLeft) && Contains(rect.BottomRight);

        /// <summary>Whether the two rectangles overlap.</summary>
        public bool Intersect(Rect rect) => rect.Left < Right && rect.Right > Left && rect.Top < Bottom && rect.Bottom > Top;

        /// <summary>
        /// Each side moves out by the amount, so (10,10,20,20) inflated by 5 and 5 becomes
        /// (5,5,30,30); negative amounts shrink it and can leave a negative size.
        /// </summary>
        public void Inflate(double width, double height)
        {
            X -= width;
            Y -= height;
            Width += 2 * width;
            Height += 2 * height;
        }

        public void Offset(double x, double y)
        {
            X += x;
            Y += y;
        }

        /// <summary>
        /// (0,0,2,2) with (5,5,1,1) gives (0,0,6,6); an empty side, such as (5,5,0,0), is dropped
        /// rather than stretching the result to reach it.
        /// </summary>
        public static Rect Union(Rect a, Rect b)
        {
            if (a.IsEmpty)
            {
                return b;
            }
            if (b.IsEmpty)
            {
                return a;
            }
            double left = Math.Min(a.Left, b.Left), top = Math.Min(a.Top, b.Top);
            return new Rect(left, top, Math.Max(a.Right, b.Right) - left, Math.Max(a.Bottom, b.Bottom) - top);
        }

        public bool Equals(Rect other) => X == other.X && Y == other.Y && Width == other.Width && Height == other.Height;
        public override bool Equals(object obj) => obj is Rect other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(X, Y, Width, Height);
        public static bool operator ==(Rect a, Rect b) => a.Equals(b);
        public static bool operator !=(Rect a, Rect b) => !a.Equals(b);
        public override string ToString() => $"{X},{Y},{Width},{Height}";
    }
}
