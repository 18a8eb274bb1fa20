/*
 * Maps the program's drawing types onto WPF. Sizes, points, rects and colours are copied field by
 * field, while brushes, pens, transforms, geometries, formatted text and images are built as new
 * WPF objects. The converters call one another in turn: a text geometry goes through
 * ToWpfFormattedText, which goes through ToWpfBrush.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SyreVan.Drawing
{
    /// <summary>Converts the program's drawing values to WPF's and back.</summary>
    public static class ConversionExtensions
    {
        public static PlatformFlowDirection ToPlatformFlowDirection(this FlowDirection flowDirection) =>
            flowDirection == FlowDirection.RightToLeft ? PlatformFlowDirection.RightToLeft : PlatformFlowDirection.LeftToRight;

        public static Common.Size ToCommonSize(this Size size) => new Common.Size(size.Width, size.Height);

        public static Size ToWpfSize(this Common.Size size) => new Size(size.Width, size.Height);

        public static Common.Point ToCommonPoint(this Point point) => new Common.Point(point.X, point.Y);

        public static Point ToWpfPoint(this Common.Point point) => new Point(point.X, point.Y);

        public static Rect ToWpfRect(this Common.Rect rect) => new Rect(rect.X, rect.Y, rect.Width, rect.Height);

        public static Common.Color ToCommonColor(this Color color) => Common.Color.FromArgb(color.A, color.R, color.G, color.B);

        public static Color ToWpfColor(this Common.Color color) => Color.FromArgb(color.A, color.R, color.G, color.B);

        internal static Brush ToWpfBrush(this PlatformBrush brush)
        {
            // Null gives null, and a brush that wraps a WPF brush returns that same brush. Of the
            // rest, only solid-colour brushes convert; others give null.
            if (brush == null)
                return null;
            if (brush.WpfBrush != null)
                return brush.WpfBrush;
            return brush is PlatformSolidColorBrush solid ? new SolidColorBrush(solid.Color.ToWpfColor()) : null;
        }

        internal static Pen ToWpfPen(this PlatformPen pen)
        {
            // A null pen, or a pen with no brush, gives null.
            if (pen?.Brush == null)
                return null;

            // Dashes come from DashArray and DashOffset. Caps and the join are cast by number, so
            // each program value maps to the WPF member with the same number.
            return new Pen(pen.Brush.ToWpfBrush(), pen.Thickness)
            {
                DashStyle = new DashStyle(pen.DashArray, pen.DashOffset),
                StartLineCap = (PenLineCap)pen.StartLineCap,
                EndLineCap = (PenLineCap)pen.EndLineCap,
                LineJoin = (PenLineJoin)pen.LineJoin,
                MiterLimit = pen.MiterLimit,
            };
        }

        /// <summary>
        /// Copies the six entries of the affine matrix; OffsetX and OffsetY are the translation.
        /// </summary>
        internal static Transform ToWpfTransform(this PlatformTransform transform) =>
            new MatrixTransform(transform.M11, transform.M12, transform.M21, transform.M22, transform.OffsetX, transform.OffsetY);

        internal static Geometry ToWpfGeometry(this PlatformGeometry geometry)
        {
            switch (geometry)
            {
                case PlatformStreamGeometry stream:
                    // NonZero maps to Nonzero, and any other rule becomes EvenOdd.
                    var result = new StreamGeometry { FillRule = stream.FillRule == PlatformFillRule.NonZero ? FillRule.Nonzero : FillRule.EvenOdd };
                    using (var context = result.Open())
                    {
                        foreach (var figure in stream.Figures)
                        {
                            context.BeginFigure(figure.StartPoint.ToWpfPoint(), figure.IsFilled, figure.IsClosed);
                            foreach (var segment in figure.Segments)
                            {
                                // The point count picks the segment kind: one point is a line, two
                                // a quadratic curve (control, then end), and three or more a cubic
                                // from the first three. None is smoothly joined. A segment with no
                                // points reaches the cubic branch and throws
                                // IndexOutOfRangeException.
                                var p = segment.Points.Select(ToWpfPoint).ToArray();
                                if (p.Length == 1)
                                    context.LineTo(p[0], segment.IsStroked, false);
                                else if (p.Length == 2)
                                    context.QuadraticBezierTo(p[0], p[1], segment.IsStroked, false);
                                else
                                    context.BezierTo(p[0], p[1], p[2], segment.IsStroked, false);
                            }
                        }
                    }
                    return result;
                case PlatformArcGeometry arc:
                    var arcGeometry = new StreamGeometry { FillRule = arc.FillRule == PlatformFillRule.NonZero ? FillRule.Nonzero : FillRule.EvenOdd };
                    using (var context = arcGeometry.Open())
                    {
                        // The figure is filled and left open. The radii are half the bounds, e.g.
                        // 100-by-60 bounds give 50 and 30, with no rotation and always a
                        // counter-clockwise sweep.
                        context.BeginFigure(arc.StartPoint.ToWpfPoint(), true, false);
                        context.ArcTo(arc.EndPoint.ToWpfPoint(), new Size(arc.EllipseBounds.Width / 2, arc.EllipseBounds.Height / 2), 0, arc.IsLargeArc, SweepDirection.Counterclockwise, true, false);
                    }
                    return arcGeometry;
                case PlatformCombinedGeometry combined:
                    // The combine mode is cast by number, and both operands are converted
                    // recursively.
                    return new CombinedGeometry((GeometryCombineMode)combined.Mode, combined.Geometry1.ToWpfGeometry(), combined.Geometry2.ToWpfGeometry());
                case PlatformTextGeometry text when text.FormattedText != null:
                    return text.FormattedText.ToWpfFormattedText().BuildGeometry(text.Origin.ToWpfPoint());
                default:
                    // Any other geometry, including text with no FormattedText, becomes a
                    // rectangle of its Bounds.
                    return new RectangleGeometry(geometry.Bounds.ToWpfRect());
            }
        }

        internal static FormattedText ToWpfFormattedText(this PlatformFormattedText text)
        {
            // Only Italic and Bold carry over; other styles and weights become Normal, and the
            // stretch is always Normal.
            var typeface = new Typeface(new FontFamily(text.Typeface.FamilyName),
                text.Typeface.Style == PlatformFontStyle.Italic ? FontStyles.Italic : FontStyles.Normal,
                text.Typeface.Weight == PlatformFontWeight.Bold ? FontWeights.Bold : FontWeights.Normal,
                FontStretches.Normal);
            // A null culture falls back to the current UI culture. The 1.0 is the pixels-per-DIP
            // value, and the alignment is cast by number.
            var result = new FormattedText(text.Text, text.Culture ?? CultureInfo.CurrentUICulture,
                text.FlowDirection == PlatformFlowDirection.RightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight,
                typeface, text.EmSize, text.Foreground.ToWpfBrush(), 1.0)
            {
                TextAlignment = (TextAlignment)text.TextAlignment,
            };
            // Only underline carries over; other decorations are dropped.
            if (text.TextDecoration == PlatformTextDecoration.Underline)
                result.SetTextDecorations(TextDecorations.Underline);
            return result;
        }

        internal static ImageSource ToWpfImage(this PlatformImage image)
        {
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            // OnLoad decodes the whole stream during EndInit, and Freeze makes the bitmap
            // read-only so it can be used from other threads.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = new MemoryStream(image.Data);
            bitmap.EndInit();
            bitmap.Freeze();
            return bitmap;
        }
    }
}
