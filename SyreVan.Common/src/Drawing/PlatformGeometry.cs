using SyreVan.Common;

namespace SyreVan.Drawing
{
    /// <summary>A shape to fill, outline or clip to.</summary>
    public abstract partial class PlatformGeometry
    {
        /// <summary>The smallest rectangle that holds the shape.</summary>
        public abstract Rect Bounds { get; }

        /// <summary>Whether the other geometry describes the same shape in the same way.</summary>
        public bool IsEquivalentTo(PlatformGeometry other)
        {
            return other != null && other.ToString() == ToString();
        }
    }

    /// <summary>Two geometries combined.</summary>
    public sealed class PlatformCombinedGeometry : PlatformGeometry
    {
        public PlatformCombinedGeometry(PlatformGeometry geometry1, PlatformGeometry geometry2, PlatformGeometryCombineMode mode)
        {
            Geometry1 = geometry1;
            Geometry2 = geometry2;
            Mode = mode;
        }

        public PlatformGeometry Geometry1 { get; }

        public PlatformGeometry Geometry2 { get; }

        public PlatformGeometryCombineMode Mode { get; }

        public override Rect Bounds
        {
            get
            {
                Rect a = Geometry1.Bounds, b = Geometry2.Bounds;
                switch (Mode)
                {
                    case PlatformGeometryCombineMode.Intersect:
                        if (!a.Intersect(b))
                            return Rect.Empty;
                        double left = System.Math.Max(a.Left, b.Left), top = System.Math.Max(a.Top, b.Top);
                        return new Rect(left, top, System.Math.Min(a.Right, b.Right) - left, System.Math.Min(a.Bottom, b.Bottom) - top);
                    case PlatformGeometryCombineMode.Exclude:
                        return a;
                    default:
                        return Rect.Union(a, b);
                }
            }
        }

        public override string ToString() => $"{Mode}({Geometry1}; {Geometry2})";
    }

    /// <summary>The outline of laid-out text, kept as its text and the box it fills.</summary>
    public sealed class PlatformTextGeometry : PlatformGeometry
    {
        private readonly Rect _bounds;

        public PlatformTextGeometry(string text, Rect bounds)
        {
            Text = text;
            _bounds = bounds;
        }

        public string Text { get; }

        /// <summary>The laid-out text and where it was drawn, for a platform that draws the outline for real.</summary>
        public PlatformFormattedText FormattedText { get; init; }
        public Point Origin { get; init; }

        public override Rect Bounds => _bounds;

        public override string ToString() => $"Text({Text}; {_bounds})";
    }
}
