using System;
using System.Globalization;
using System.Linq;
using SyreVan.Common;

namespace SyreVan.Drawing
{
    /// <summary>
    /// Text laid out in one typeface and size. Lines break at '\n'; each character advances by the typeface's
    /// average character width.
    /// </summary>
    public partial class PlatformFormattedText
    {
        public PlatformFormattedText(string text, CultureInfo culture, PlatformFlowDirection flowDirection, PlatformTypeface typeface, double emSize, PlatformBrush foreground)
        {
            Text = text ?? string.Empty;
            Culture = culture;
            FlowDirection = flowDirection;
            Typeface = typeface;
            EmSize = emSize;
            Foreground = foreground;
        }

        public string Text { get; }

        public CultureInfo Culture { get; }

        public PlatformFlowDirection FlowDirection { get; }

        public PlatformTypeface Typeface { get; }

        public double EmSize { get; }

        public PlatformBrush Foreground { get; }

        public PlatformTextAlignment TextAlignment { get; private set; } = PlatformTextAlignment.Left;

        private string[] Lines => Text.Split('\n');

        /// <summary>The width of the longest line, without trailing white space.</summary>
        public double Width => Lines.Max(line => line.TrimEnd().Length) * EmSize * PlatformTypeface.AverageCharacterWidth;

        public double WidthIncludingTrailingWhitespace => Lines.Max(line => line.Length) * EmSize * PlatformTypeface.AverageCharacterWidth;

        public double Height => Lines.Length * EmSize * PlatformTypeface.LineSpacing;

        /// <summary>The distance from the top of the first line to its baseline.</summary>
        public double Baseline => EmSize * PlatformTypeface.Ascent;

        public PlatformTextDecoration TextDecoration { get; private set; }

        public void SetTextDecoration(PlatformTextDecoration textDecoration)
        {
            TextDecoration = textDecoration;
        }

        public void SetTextAlignment(PlatformTextAlignment alignment)
        {
            TextAlignment = alignment;
        }

        /// <summary>
        /// The left edge of the text drawn at <paramref name="origin"/>: centred text is centred on the origin,
        /// right-aligned text ends at it.
        /// </summary>
        internal double GetLeft(Point origin)
        {
            switch (TextAlignment)
            {
                case PlatformTextAlignment.Center:
                    return origin.X - Width / 2;
                case PlatformTextAlignment.Right:
                    return origin.X - Width;
                default:
                    return origin.X;
            }
        }

        /// <summary>The outline of the text drawn at <paramref name="origin"/>.</summary>
        public PlatformGeometry BuildGeometry(Point origin)
        {
            return new PlatformTextGeometry(Text, new Rect(GetLeft(origin), origin.Y, Width, Height)) { FormattedText = this, Origin = origin };
        }

        public override string ToString() => Text;
    }
}
