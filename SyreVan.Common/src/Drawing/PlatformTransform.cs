/*
 * Represents 2D affine transforms as six doubles and provides point and rectangle mapping,
 * inversion, composition and a text form. PlatformTransformGroup derives from it and overrides
 * each of the six coefficients to return the product of its children, folded in insertion order
 * through Multiply. Because IsIdentity, Inverse, Transform, TransformBounds and ToString read the
 * coefficients through the virtual properties, they see a group's composite without change. That
 * composite is recomputed on each coefficient read, so a child added later takes effect on the
 * next read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using SyreVan.Common;

namespace SyreVan.Drawing
{
    /// <summary>
    /// An affine transform: a point (x, y) maps to (x·M11 + y·M21 + OffsetX, x·M12 + y·M22 + OffsetY).
    /// </summary>
    public partial class PlatformTransform
    {
        public PlatformTransform(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
        {
            M11 = m11;
            M12 = m12;
            M21 = m21;
            M22 = m22;
            OffsetX = offsetX;
            OffsetY = offsetY;
        }

        public virtual double M11 { get; }
        public virtual double M12 { get; }
        public virtual double M21 { get; }
        public virtual double M22 { get; }
        public virtual double OffsetX { get; }
        public virtual double OffsetY { get; }

        /// <summary>
        /// The comparisons are exact, so a coefficient left at 0.9999999999 by rounding keeps the
        /// transform from counting as the identity.
        /// </summary>
        public bool IsIdentity => M11 == 1 && M12 == 0 && M21 == 0 && M22 == 1 && OffsetX == 0 && OffsetY == 0;

        /// <summary>The transform that undoes this one, or null where none does.</summary>
        public PlatformTransform Inverse
        {
            get
            {
                // Only the 2×2 linear part decides invertibility; the offsets never make a
                // transform singular. Only an exact zero returns null.
                double determinant = M11 * M22 - M12 * M21;
                if (determinant == 0)
                    return null;

                // Example: scale 2 with offset (10, 0) gives determinant 4 and inverse (0.5, 0, 0,
                // 0.5, -5, 0), which maps (12, 4) back to (1, 2).
                return new PlatformTransform(M22 / determinant, -M12 / determinant, -M21 / determinant, M11 / determinant,
                    (M21 * OffsetY - M22 * OffsetX) / determinant, (M12 * OffsetX - M11 * OffsetY) / determinant);
            }
        }

        /// <summary>
        /// Points are row vectors: x feeds M11 and M12, y feeds M21 and M22. A pure translation (1,
        /// 0, 0, 1, 5, -3) maps (1, 2) to (6, -1).
        /// </summary>
        public Point Transform(Point point) => new Point(point.X * M11 + point.Y * M21 + OffsetX, point.X * M12 + point.Y * M22 + OffsetY);

        /// <summary>The smallest upright rectangle that holds the transformed rectangle.</summary>
        public Rect TransformBounds(Rect rect)
        {
            // All four corners are needed because a rotation or shear can put any corner at an
            // extreme. A 90° rotation (0, 1, -1, 0, 0, 0) maps rect (0, 0, 2, 1) to corners (0,0),
            // (0,2), (-1,0), (-1,2), giving bounds (-1, 0, 1, 2).
            var corners = new[] { Transform(rect.TopLeft), Transform(rect.TopRight), Transform(rect.BottomLeft), Transform(rect.BottomRight) };
            // The extremes start at the opposite ends of the double range, so the first corner
            // replaces all four.
            double left = double.MaxValue, top = double.MaxValue, right = double.MinValue, bottom = double.MinValue;
            foreach (var corner in corners)
            {
                left = Math.Min(left, corner.X);
                top = Math.Min(top, corner.Y);
                right = Math.Max(right, corner.X);
                bottom = Math.Max(bottom, corner.Y);
            }
            return new Rect(left, top, right - left, bottom - top);
        }

        /// <summary>The transform that applies <paramref name="first"/>, then <paramref name="second"/>.</summary>
        internal static PlatformTransform Multiply(PlatformTransform first, PlatformTransform second)
        {
            // The product applies first, then second. Example: translate (10, 0) then scale 2
            // gives (2, 0, 0, 2, 20, 0), and (1, 1) maps to (22, 2) either way.
            return new PlatformTransform(
                first.M11 * second.M11 + first.M12 * second.M21,
                first.M11 * second.M12 + first.M12 * second.M22,
                first.M21 * second.M11 + first.M22 * second.M21,
                first.M21 * second.M12 + first.M22 * second.M22,
                first.OffsetX * second.M11 + first.OffsetY * second.M21 + second.OffsetX,
                first.OffsetX * second.M12 + first.OffsetY * second.M22 + second.OffsetY);
        }

        /// <summary>
        /// The invariant culture keeps '.' as the decimal point, so a comma-decimal culture can't
        /// blur the commas that separate the six values.
        /// </summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5}", M11, M12, M21, M22, OffsetX, OffsetY);
    }

    /// <summary>Transforms applied one after the other, in the order they were added.</summary>
    public sealed class PlatformTransformGroup : PlatformTransform
    {
        /// <summary>
        /// Order matters: children are multiplied in the order they were added, so the first added
        /// is applied to a point first.
        /// </summary>
        private readonly List<PlatformTransform> _children = new List<PlatformTransform>();

        /// <summary>
        /// The identity passed to the base is never read, since the overridden coefficients hide
        /// it.
        /// </summary>
        public PlatformTransformGroup()
            : base(1, 0, 0, 1, 0, 0)
        {
        }

        public IReadOnlyList<PlatformTransform> Children => _children;

        public void AddChild(PlatformTransform transform)
        {
            _children.Add(transform);
        }

        private PlatformTransform Value
        {
            get
            {
                // With no children the result is PlatformFactory.IdentityTransform itself. A child
                // that is a group contributes its own freshly computed product.
                PlatformTransform value = PlatformFactory.IdentityTransform;
                foreach (var child in _children)
                    value = Multiply(value, child);
                return value;
            }
        }

        /// <summary>
        /// Each coefficient read refolds every child, so reading all six runs the fold six times.
        /// </summary>
        public override double M11 => Value.M11;
        public override double M12 => Value.M12;
        public override double M21 => Value.M21;
        public override double M22 => Value.M22;
        public override double OffsetX => Value.OffsetX;
        public override double OffsetY => Value.OffsetY;
    }
}
