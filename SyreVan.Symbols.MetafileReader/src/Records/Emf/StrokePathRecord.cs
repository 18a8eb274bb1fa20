/*
 * Strokes the current path with the selected pen, without a brush and without closing its figures.
 */
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal class StrokePathRecord : StrokeAndFillPathRecord
    {
        protected override PlatformBrush GetBrush(ObjectStore objectStore)
        {
            return null;
        }

        protected override bool CloseAllFigures => false;
    }
}
