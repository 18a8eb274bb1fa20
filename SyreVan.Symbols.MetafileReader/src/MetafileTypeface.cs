/*
 * Holds the current text settings, starting as Arial at size one, unrotated and unscaled.
 */
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader
{
    internal class MetafileTypeface
    {
        public PlatformTypeface Typeface = PlatformFactory.CreateTypeface("Arial");
        public double FontSize = 1.0;
        public double EscapementAngle;
        public double WidthScaling = 1.0;
    }
}
