/*
 * Holds an elliptical arc as given and estimates its bounding box by sampling. Bounds starts from
 * the box around the two end points. It then widens that box with 65 points spaced evenly in angle
 * from StartAngle to EndAngle, on the ellipse centred at Centre with radii half of EllipseBounds'
 * width and height.
 */
using System;
using System.Globalization;
using SyreVan.Common;

namespace SyreVan.Drawing
{
    /// <summary>
    /// An elliptical arc inside <see cref="EllipseBounds"/>, from <see cref="StartPoint"/> counter-clockwise (on screen)
    /// to <see cref="EndPoint"/>; the angles are those of the two points seen from <see cref="Centre"/>, the end angle
    /// below the start angle.
    /// </summary>
    public sealed class PlatformArcGeometry : PlatformGeometry
    {
        public PlatformArcGeometry(PlatformFillRule fillRule, Point startPoint, Point endPoint, double startAngle, double endAngle, Rect ellipseBounds, Point centre, bool isLargeArc)
        {
            FillRule = fillRule;
            StartPoint = startPoint;
            EndPoint = endPoint;
            StartAngle = startAngle;
            EndAngle = endAngle;
            EllipseBounds = ellipseBounds;
            Centre = centre;
            IsLargeArc = isLargeArc;
        }

        public PlatformFillRule FillRule { get; }
        public Point StartPoint { get; }
        public Point EndPoint { get; }
        public double StartAngle { get; }
        public double EndAngle { get; }
        public Rect EllipseBounds { get; }
        public Point Centre { get; }
        public bool IsLargeArc { get; }

        public override Rect Bounds
        {
            get
            {
                double left = Math.Min(StartPoint.X, EndPoint.X), right = Math.Max(StartPoint.X, EndPoint.X);
                double top = Math.Min(StartPoint.Y, EndPoint.Y), bottom = Math.Max(StartPoint.Y, EndPoint.Y);
                double rx = EllipseBounds.Width / 2, ry = EllipseBounds.Height / 2;
                // Steps 0 to 64 give 65 samples, so an extreme lying between two samples can be
                // slightly missed. E.g. from 0 to -π, each step is -π/64.
                for (int step = 0; step <= 64; step++)
                {
                    double angle = StartAngle + (EndAngle - StartAngle) * step / 64;
                    // Angles are in radians, as Math.Cos and Math.Sin take; e.g. centre (10,10),
                    // rx 5 and angle 0 give (15,10).
                    double x = Centre.X + rx * Math.Cos(angle), y = Centre.Y + ry * Math.Sin(angle);
                    left = Math.Min(left, x);
                    right = Math.Max(right, x);
                    top = Math.Min(top, y);
                    bottom = Math.Max(bottom, y);
                }
                // The width and height are the spans of the widened box.
                return new Rect(left, top, right - left, bottom - top);
            }
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "Arc({0}; {1}; {2}; {3}; {4})", StartPoint, EndPoint, EllipseBounds, IsLargeArc, FillRule);
    }
}
