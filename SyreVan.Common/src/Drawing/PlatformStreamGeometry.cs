/*
 * Records path figures built through a context. Open returns a context bound to the geometry;
 * BeginFigure adds a figure and makes it current, and each LineTo, QuadraticBezierTo or BezierTo
 * appends a segment of one, two or three points to that figure. Bounds samples the outline of
 * every figure, and ToString writes the figures as path markup, which IsEquivalentTo compares as
 * text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using SyreVan.Common;

namespace SyreVan.Drawing
{
    /// <summary>A geometry of figures made of straight lines and Bézier curves, described through <see cref="Open"/>.</summary>
    public sealed partial class PlatformStreamGeometry : PlatformGeometry
    {
        public PlatformFillRule FillRule { get; set; }

        public List<PlatformPathFigure> Figures { get; } = new List<PlatformPathFigure>();

        public PlatformStreamGeometryContext Open() => new PlatformStreamGeometryContext(this);

        public override Rect Bounds
        {
            get
            {
                // Each figure gives at least its start point, so only a geometry without figures
                // has empty bounds.
                var points = Figures.SelectMany(f => f.GetOutline()).ToList();
                if (points.Count == 0)
                    return Rect.Empty;

                double left = points.Min(p => p.X), top = points.Min(p => p.Y);
                return new Rect(left, top, points.Max(p => p.X) - left, points.Max(p => p.Y) - top);
            }
        }

        /// <summary>The geometry in path markup, e.g. "F1 M0,0 L10,0 L10,10 Z".</summary>
        public override string ToString()
        {
            // F1 marks NonZero and F0 marks EvenOdd.
            var text = new StringBuilder(FillRule == PlatformFillRule.NonZero ? "F1" : "F0");
            foreach (var figure in Figures)
            {
                // Here a lower-case m marks an unfilled figure, not a relative move; every
                // coordinate is written absolute.
                text.Append(figure.IsFilled ? " M" : " m").Append(Format(figure.StartPoint));
                foreach (var segment in figure.Segments)
                    text.Append(segment.Points.Length == 1 ? " L" : segment.Points.Length == 2 ? " Q" : " C").Append(string.Join(" ", segment.Points.Select(Format)));
                if (figure.IsClosed)
                    text.Append(" Z");
            }
            return text.ToString();
        }

        /// <summary>
        /// The invariant culture keeps the decimal point a dot, so the comma stays the x,y
        /// separator in every culture.
        /// </summary>
        private static string Format(Point point) => string.Format(CultureInfo.InvariantCulture, "{0},{1}", point.X, point.Y);
    }

    /// <summary>Describes the figures of a <see cref="PlatformStreamGeometry"/>.</summary>
    public sealed class PlatformStreamGeometryContext : IDisposable
    {
        private readonly PlatformStreamGeometry _geometry;
        private PlatformPathFigure _figure;

        internal PlatformStreamGeometryContext(PlatformStreamGeometry geometry)
        {
            _geometry = geometry;
        }

        /// <summary>
        /// Segments added after this call go to the new figure; figures added earlier keep what
        /// they have.
        /// </summary>
        public void BeginFigure(Point startPoint, bool isFilled, bool isClosed)
        {
            _figure = new PlatformPathFigure(startPoint, isFilled, isClosed);
            _geometry.Figures.Add(_figure);
        }

        public void LineTo(Point point, bool isStroked) => AddSegment(isStroked, point);

        public void QuadraticBezierTo(Point point1, Point point2, bool isStroked) => AddSegment(isStroked, point1, point2);

        public void BezierTo(Point point1, Point point2, Point point3, bool isStroked) => AddSegment(isStroked, point1, point2, point3);

        private void AddSegment(bool isStroked, params Point[] points)
        {
            // There is no current figure before the first BeginFigure or after Dispose, so adding
            // a segment then throws.
            if (_figure == null)
                throw new InvalidOperationException("A figure must begin before its segments.");
            _figure.Segments.Add(new PlatformPathSegment(points, isStroked));
        }

        public void Dispose()
        {
            // Only drops the current figure. Figures already added stay in the geometry, and a
            // later BeginFigure on this context starts a new one.
            _figure = null;
        }
    }

    public sealed class PlatformPathFigure
    {
        public PlatformPathFigure(Point startPoint, bool isFilled, bool isClosed)
        {
            StartPoint = startPoint;
            IsFilled = isFilled;
            IsClosed = isClosed;
        }

        public Point StartPoint { get; }

        public bool IsFilled { get; }

        public bool IsClosed { get; }

        public List<PlatformPathSegment> Segments { get; } = new List<PlatformPathSegment>();

        /// <summary>Points along the figure: the ends of its lines and 16 steps along each curve.</summary>
        internal IEnumerable<Point> GetOutline()
        {
            // current tracks the end of the previous segment, since each curve starts from there.
            var current = StartPoint;
            yield return current;
            foreach (var segment in Segments)
            {
                var p = segment.Points;
                // A line yields only its end point, because the loop runs for step 16 alone. A
                // curve yields steps 1 to 16; its start is the point already yielded.
                for (int step = p.Length == 1 ? 16 : 1; step <= 16; step++)
                {
                    // t runs from 1/16 to 1. For a quadratic from (0,0) with control (8,8) to
                    // (16,0), t = 0.5 gives (0.25·0 + 0.5·8 + 0.25·16, 0.5·8) = (8, 4). Bounds
                    // therefore follow the curve itself, to within the sampling, and not its
                    // control points.
                    double t = step / 16.0, u = 1 - t;
                    if (p.Length == 1)
                        yield return p[0];
                    else if (p.Length == 2)
                        yield return new Point(u * u * current.X + 2 * u * t * p[0].X + t * t * p[1].X, u * u * current.Y + 2 * u * t * p[0].Y + t * t * p[1].Y);
                    else
                        yield return new Point(u * u * u * current.X + 3 * u * u * t * p[0].X + 3 * u * t * t * p[1].X + t * t * t * p[2].X,
                                               u * u * u * current.Y + 3 * u * u * t * p[0].Y + 3 * u * t * t * p[1].Y + t * t * t * p[2].Y);
                }
                // The segment's last point is where the next segment starts.
                current = p[p.Length - 1];
            }
        }
    }

    /// <summary>One segment of a figure: a line to its one point, or a quadratic (2 points) or cubic (3 points) Bézier curve.</summary>
    public sealed class PlatformPathSegment
    {
        public PlatformPathSegment(Point[] points, bool isStroked)
        {
            Points = points;
            IsStroked = isStroked;
        }

        public Point[] Points { get; }

        public bool IsStroked { get; }
    }
}
