/*
 * Holds a pen's stroke settings: brush, thickness, dash pattern, caps, join and miter limit. Each
 * setter checks the frozen flag first and throws once Freeze has run. Freeze also freezes the
 * brush, so a frozen pen and its brush can both be shared without change.
 */
using System;

namespace SyreVan.Drawing
{
    /// <summary>
    /// A pen that outlines shapes. A pen without a brush draws no stroke. Freezing a pen freezes its brush.
    /// </summary>
    public partial class PlatformPen
    {
        public PlatformPen(PlatformBrush brush, double thickness)
        {
            Brush = brush;
            Thickness = thickness;
        }

        public PlatformBrush Brush { get; }

        public double Thickness { get; }

        public double[] DashArray { get; private set; } = Array.Empty<double>();

        public double DashOffset { get; private set; }

        public PlatformPenLineCap StartLineCap { get; private set; } = PlatformPenLineCap.Flat;

        public PlatformPenLineCap EndLineCap { get; private set; } = PlatformPenLineCap.Flat;

        public PlatformPenLineJoin LineJoin { get; private set; } = PlatformPenLineJoin.Miter;

        public double MiterLimit { get; private set; } = 10;

        public bool IsFrozen { get; private set; }

        public void Freeze()
        {
            IsFrozen = true;
            // A pen with a null brush draws no stroke, so there is no brush to freeze.
            Brush?.Freeze();
        }

        public void SetDashStyle(double[] dashes, double offset)
        {
            CheckNotFrozen();
            // The dash array is stored as passed, not copied.
            DashArray = dashes;
            DashOffset = offset;
        }

        public void SetLineCap(PlatformPenLineCap lineCap)
        {
            CheckNotFrozen();
            // Sets both caps at once. There is no setter for the start cap alone, so call
            // SetEndLineCap afterwards to make the two ends differ.
            StartLineCap = EndLineCap = lineCap;
        }

        public void SetEndLineCap(PlatformPenLineCap lineCap)
        {
            CheckNotFrozen();
            EndLineCap = lineCap;
        }

        public void SetLineJoin(PlatformPenLineJoin lineJoin)
        {
            CheckNotFrozen();
            LineJoin = lineJoin;
        }

        public void SetMiterLimit(double miterLimit)
        {
            CheckNotFrozen();
            MiterLimit = miterLimit;
        }

        private void CheckNotFrozen()
        {
            if (IsFrozen)
                throw new InvalidOperationException("Cannot change a frozen pen.");
        }
    }
}
