/*
 * A mutable ARGB colour value with conversions to and from OLE integers, HTML strings and HSL.
 * FromOleColor, FromRgb and FromHSL always give an opaque colour, and ToOleColor drops A, so a
 * round trip through OLE loses transparency. HSL values run from 0 to 1 in both directions.
 */
using System;
using System.Globalization;

namespace SyreVan.Common
{
    /// <summary>An ARGB colour. Its HTML form is "#RRGGBBAA"; its OLE form is 0x00BBGGRR.</summary>
    public struct Color : IEquatable<Color>
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color { A = a, R = r, G = g, B = b };

        public static Color FromRgb(byte r, byte g, byte b) => FromArgb(255, r, g, b);

        /// <summary>
        /// 0x0000FF gives red 255, green 0 and blue 0; bits above the third byte are ignored.
        /// </summary>
        public static Color FromOleColor(int oleColor) =>
            FromRgb((byte)(oleColor & 0xFF), (byte)((oleColor >> 8) & 0xFF), (byte)((oleColor >> 16) & 0xFF));

        public int ToOleColor() => R | (G << 8) | (B << 16);

        public static Color FromHtmlColor(string html)
        {
            // Every leading '#' is removed. Eight or more digits are read as RRGGBBAA, so
            // "#FF000080" is red with alpha 0x80, and six are read as opaque RGB. Fewer than six
            // make Substring throw, and non-hex digits make byte.Parse throw.
            var hex = html.TrimStart('#');
            byte Part(int index) => byte.Parse(hex.Substring(index * 2, 2), NumberStyles.HexNumber);
            return hex.Length >= 8 ? FromArgb(Part(3), Part(0), Part(1), Part(2)) : FromRgb(Part(0), Part(1), Part(2));
        }

        public string ToHtmlColor() => $"#{R:X2}{G:X2}{B:X2}{A:X2}";

        /// <summary>
        /// Color is a struct, so returning this already gives an independent copy.
        /// </summary>
        public Color Clone() => this;

        /// <summary>Hue, saturation and lightness, each from 0 to 1.</summary>
        public static void RGBtoHSL(byte r, byte g, byte b, out double hue, out double saturation, out double lightness)
        {
            double red = r / 255.0, green = g / 255.0, blue = b / 255.0;
            double max = Math.Max(red, Math.Max(green, blue)), min = Math.Min(red, Math.Min(green, blue));
            double delta = max - min;
            // Lightness is the midpoint of max and min; a grey, where delta is 0, has hue and
            // saturation 0.
            lightness = (max + min) / 2;
            if (delta == 0)
            {
                hue = saturation = 0;
                return;
            }
            saturation = lightness > 0.5 ? delta / (2 - max - min) : delta / (max + min);
            // For red (255,0,0), max is 1 and min 0, giving lightness 0.5, saturation 1 and hue 0.
            // Magenta (255,0,255) takes this branch because red is tested first, so hue is (0-1)/1
            // + 6 = 5, and 5/6 after the division below.
            if (max == red)
            {
                hue = (green - blue) / delta + (green < blue ? 6 : 0);
            }
            else if (max == green)
            {
                hue = (blue - red) / delta + 2;
            }
            else
            {
                hue = (red - green) / delta + 4;
            }
            // The sector, from 0 to 6, becomes a fraction of the circle: blue (0,0,255) gives 4/6,
            // about 0.667.
            hue /= 6;
        }

        public static void HSLtoRGB(double hue, double saturation, double lightness, out byte r, out byte g, out byte b)
        {
            // Lightness and saturation are clamped but hue is not; ToByte wraps it instead.
            lightness = Math.Clamp(lightness, 0, 1);
            saturation = Math.Clamp(saturation, 0, 1);
            if (saturation == 0)
            {
                // With no saturation the result is grey: lightness 0.5 gives 127.5, which
                // Math.Round's round-half-to-even takes to 128.
                r = g = b = (byte)Math.Round(lightness * 255);
                return;
            }
            // For hue 0, saturation 1 and lightness 0.5, q = 0.5 + 1 - 0.5 = 1 and p = 0, so red
            // gets t = 1/3 and comes out 255, while green and blue come out 0.
            double q = lightness < 0.5 ? lightness * (1 + saturation) : lightness + saturation - lightness * saturation;
            double p = 2 * lightness - q;
            r = ToByte(p, q, hue + 1.0 / 3);
            g = ToByte(p, q, hue);
            b = ToByte(p, q, hue - 1.0 / 3);
        }

        public static Color FromHSL(double hue, double saturation, double lightness)
        {
            HSLtoRGB(hue, saturation, lightness, out var r, out var g, out var b);
            return FromRgb(r, g, b);
        }

        private static byte ToByte(double p, double q, double t)
        {
            // Keeps only the fractional part, so -1/3 becomes 2/3 and 4/3 becomes 1/3; this is why
            // callers can pass hue plus or minus 1/3 freely.
            t -= Math.Floor(t);
            double value = t < 1.0 / 6 ? p + (q - p) * 6 * t
                : t < 0.5 ? q
                : t < 2.0 / 3 ? p + (q - p) * (2.0 / 3 - t) * 6
                : p;
            return (byte)Math.Round(value * 255);
        }

        public bool Equals(Color other) => A == other.A && R == other.R && G == other.G && B == other.B;
        public override bool Equals(object obj) => obj is Color other && Equals(other);
        /// <summary>
        /// Packs the four bytes into one int, so two colours share a hash only when they are equal.
        /// </summary>
        public override int GetHashCode() => (A << 24) | (R << 16) | (G << 8) | B;
        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);
        public override string ToString() => ToHtmlColor();
    }
}
