namespace SyreVan.Drawing
{
    /// <summary>
    /// A font family with its style and weight. Text is measured on one set of metrics, in ems: no font files are read.
    /// </summary>
    public partial class PlatformTypeface
    {
        /// <summary>The advance of an average character.</summary>
        public const double AverageCharacterWidth = 0.5;

        /// <summary>The distance from one line's top to the next.</summary>
        public const double LineSpacing = 1.15;

        /// <summary>The distance from a line's top to its baseline.</summary>
        public const double Ascent = 0.9;

        public PlatformTypeface(string familyName, PlatformFontStyle style, PlatformFontWeight weight)
        {
            FamilyName = familyName;
            Style = style;
            Weight = weight;
        }

        public string FamilyName { get; }

        public PlatformFontStyle Style { get; }

        public PlatformFontWeight Weight { get; }

        public bool TryGetAverageWidth(double emSize, out double averageWidth)
        {
            averageWidth = emSize * AverageCharacterWidth;
            return averageWidth > 0;
        }

        public override string ToString() => $"{FamilyName} {Style} {Weight}";
    }
}
