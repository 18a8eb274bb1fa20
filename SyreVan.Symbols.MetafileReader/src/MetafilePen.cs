/*
 * Holds a platform pen plus an inside-frame flag; the constructors make a default pen, adopt a
 * given one, or build one from a brush and thickness.
 */
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader
{
    internal class MetafilePen
    {
        public PlatformPen Pen;
        public bool IsInsideFrame;

        public MetafilePen()
        {
            Pen = PlatformFactory.CreatePen(false);
        }

        public MetafilePen(PlatformPen pen)
        {
            Pen = pen;
        }

        public MetafilePen(PlatformBrush brush, double thickness)
        {
            Pen = PlatformFactory.CreatePen(brush, thickness, false);
        }
    }
}
