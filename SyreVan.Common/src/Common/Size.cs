/*
 * A mutable width-and-height pair compared by value: Equals, the hash and both operators compare
 * the two doubles exactly, and ToString writes them as "width,height", e.g. "3,4".
 */
using System;

namespace SyreVan.Common
{
    public struct Size : IEquatable<Size>
    {
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public static Size Empty => new Size(0, 0);

        public double Width { get; set; }

        public double Height { get; set; }

        /// <summary>
        /// Empty only when both sides are zero, so a 0-by-5 size is not empty.
        /// </summary>
        public bool IsEmpty => Width == 0 && Height == 0;

        public bool Equals(Size other) => Width == other.Width && Height == other.Height;
        public override bool Equals(object obj) => obj is Size other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(Width, Height);
        public static bool operator ==(Size a, Size b) => a.Equals(b);
        public static bool operator !=(Size a, Size b) => !a.Equals(b);
        public override string ToString() => $"{Width},{Height}";
    }
}
