/*
 * A mutable x/y pair that is scaled as a whole: multiplying or dividing scales both parts, e.g.
 * (2,4) * 0.5 gives (1,2), and ToString writes "x,y".
 */
namespace SyreVan.Common
{
    /// <summary>A displacement between two points.</summary>
    public struct Vector
    {
        public Vector(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }

        public double Y { get; set; }

        public static Vector operator *(Vector v, double scale) => new Vector(v.X * scale, v.Y * scale);
        public static Vector operator /(Vector v, double divisor) => new Vector(v.X / divisor, v.Y / divisor);
        public override string ToString() => $"{X},{Y}";
    }
}
