/*
 * Builds the brushes, pens, typefaces, text, images, geometries and transforms that drawing code
 * passes to the drawing context. Some builders can freeze what they build, so it can be shared but
 * no longer changed. Transforms are 2×3 affine matrices in WPF's order (m11, m12, m21, m22,
 * offsetX, offsetY), mapping a point as x' = x·m11 + y·m21 + offsetX and y' = x·m12 + y·m22 +
 * offsetY.
 */
using System;
using System.Globalization;
using System.IO;
using SyreVan.Common;

namespace SyreVan.Drawing
{
    /// <summary>Creates the brushes, pens, text, geometries, transforms and images that a <see cref="PlatformDrawingContext"/> draws.</summary>
    public static partial class PlatformFactory
    {
        /// <summary>
        /// The drawing context starts from this transform, so anything drawn with no transform
        /// pushed stays in place.
        /// </summary>
        public static PlatformTransform IdentityTransform { get; } = new PlatformTransform(1, 0, 0, 1, 0, 0);

        /// <summary>
        /// Frozen because callers share this one instance; setting its Color throws.
        /// </summary>
        public static PlatformSolidColorBrush TransparentBrush { get; } = CreateSolidColorBrush(Colors.Transparent, true);

        public static PlatformSolidColorBrush CreateSolidColorBrush(Color color, bool freeze = false)
        {
            var brush = new PlatformSolidColorBrush(color);
            if (freeze)
                brush.Freeze();
            return brush;
        }

        /// <summary>A pen that draws no stroke.</summary>
        public static PlatformPen CreatePen(bool freeze = false) => CreatePen(null, 0, freeze);

        public static PlatformPen CreatePen(PlatformBrush brush, double thickness = 1, bool freeze = false)
        {
            var pen = new PlatformPen(brush, thickness);
            // Freezing the pen also freezes the brush passed in, so that brush stops accepting
            // changes everywhere it is used.
            if (freeze)
                pen.Freeze();
            return pen;
        }

        public static PlatformTypeface CreateTypeface(string familyName, PlatformFontStyle style = PlatformFontStyle.Normal, PlatformFontWeight weight = PlatformFontWeight.Normal)
        {
            return new PlatformTypeface(familyName, style, weight);
        }

        public static PlatformFormattedText CreateFormattedText(string text, CultureInfo culture, PlatformFlowDirection flowDirection, PlatformTypeface typeface, double emSize, PlatformBrush foreground)
        {
            return new PlatformFormattedText(text, culture, flowDirection, typeface, emSize, foreground);
        }

        /// <summary>Reads an image; where a decode width or height is given, the image takes that size, keeping its aspect ratio where only one is.</summary>
        /// <exception cref="NotSupportedException">The data is not an image of a known format.</exception>
        public static PlatformImage CreateImage(Stream stream, int decodePixelWidth = 0, int decodePixelHeight = 0, bool freeze = false)
        {
            // Read copies the whole stream into memory and takes the size from the header only;
            // the data stays encoded.
            var image = PlatformImage.Read(stream);
            // A zero or negative size counts as not given; with neither given, the image keeps its
            // header size.
            if (decodePixelWidth <= 0 && decodePixelHeight <= 0)
                return image;

            // Only a missing dimension is derived from the other one's ratio. A 400×300 image with
            // decodePixelHeight 150 gets width round(400·150/300) = 200. When both are given, the
            // aspect ratio is not kept.
            int width = decodePixelWidth > 0 ? decodePixelWidth : (int)Math.Round((double)image.PixelWidth * decodePixelHeight / image.PixelHeight);
            int height = decodePixelHeight > 0 ? decodePixelHeight : (int)Math.Round((double)image.PixelHeight * decodePixelWidth / image.PixelWidth);
            // The new image refers to the same encoded byte array and only reports the new size;
            // no pixels are resampled.
            return new PlatformImage(image.Data, width, height);
        }

        public static PlatformStreamGeometry CreateStreamGeometry() => new PlatformStreamGeometry();

        /// <summary>A geometry of one figure per point list, each a line through its points.</summary>
        public static PlatformGeometry CreateStreamGeometry(PlatformFillRule fillRule, Point[][] figures, bool isFilled, bool isClosed)
        {
            var geometry = new PlatformStreamGeometry { FillRule = fillRule };
            using (var context = geometry.Open())
            {
                foreach (var points in figures)
                {
                    // An empty point list makes no figure; a one-point list makes a figure with no
                    // segments.
                    if (points.Length == 0)
                        continue;

                    // isFilled and isClosed apply alike to every figure of the geometry.
                    context.BeginFigure(points[0], isFilled, isClosed);
                    for (int i = 1; i < points.Length; i++)
                        context.LineTo(points[i], true);
                }
            }
            return geometry;
        }

        public static PlatformGeometry CreateLineGeometry(PlatformFillRule fillRule, Point startPoint, Point endPoint)
        {
            // Builds one open, unfilled figure with a single line. With NonZero, from (0,0) to
            // (5,5), its markup is "F1 m0,0 L5,5".
            return CreateStreamGeometry(fillRule, new[] { new[] { startPoint, endPoint } }, false, false);
        }

        public static PlatformGeometry CreateArcGeometry(PlatformFillRule fillRule, Point startPoint, Point endPoint, double startAngle, double endAngle, Rect ellipseBounds, Point centre, bool isLargeArc)
        {
            return new PlatformArcGeometry(fillRule, startPoint, endPoint, startAngle, endAngle, ellipseBounds, centre, isLargeArc);
        }

        public static PlatformGeometry CreateCombinedGeometry(PlatformGeometry geometry1, PlatformGeometry geometry2, PlatformGeometryCombineMode mode)
        {
            return new PlatformCombinedGeometry(geometry1, geometry2, mode);
        }

        public static PlatformTransform CreateMatrixTransform(double m11, double m12, double m21, double m22, double offsetX, double offsetY)
        {
            return new PlatformTransform(m11, m12, m21, m22, offsetX, offsetY);
        }

        /// <summary>The transform that applies <paramref name="first"/>, then <paramref name="second"/>.</summary>
        public static PlatformTransform CreateMultiplyTransform(PlatformTransform first, PlatformTransform second)
        {
            // The drawing context pushes with Multiply(pushed, current), so an inner transform
            // applies first and the outer ones after it.
            return PlatformTransform.Multiply(first, second);
        }

        public static PlatformTransform CreateTranslateTransform(double offsetX, double offsetY)
        {
            return new PlatformTransform(1, 0, 0, 1, offsetX, offsetY);
        }

        /// <summary>Scales about the centre (<paramref name="centerX"/>, <paramref name="centerY"/>).</summary>
        public static PlatformTransform CreateScaleTransform(double scaleX, double scaleY, double centerX = 0, double centerY = 0)
        {
            // The offsets keep the centre fixed. Scaling by 2 about x = 10 gives offsetX = 10 − 20
            // = −10, so x 10 maps to 2·10 − 10 = 10 and x 15 maps to 20.
            return new PlatformTransform(scaleX, 0, 0, scaleY, centerX - scaleX * centerX, centerY - scaleY * centerY);
        }

        /// <summary>Rotates clockwise on screen by <paramref name="angle"/> degrees about the centre (<paramref name="centerX"/>, <paramref name="centerY"/>).</summary>
        public static PlatformTransform CreateRotateTransform(double angle, double centerX = 0, double centerY = 0)
        {
            // Degrees are turned into radians. At 90° about (0,0), cos ≈ 0 and sin = 1, giving the
            // matrix (0, 1, −1, 0), so (1,0) maps to (0,1), which is clockwise with y pointing
            // down.
            double radians = angle * Math.PI / 180, cos = Math.Cos(radians), sin = Math.Sin(radians);
            // These offsets make the centre map to itself: x' = cx·cos − cy·sin + cx − cx·cos +
            // cy·sin = cx, and y' works out to cy the same way.
            return new PlatformTransform(cos, sin, -sin, cos, centerX - centerX * cos + centerY * sin, centerY - centerX * sin - centerY * cos);
        }

        public static PlatformTransformGroup CreateTransformGroup() => new PlatformTransformGroup();
    }
}
