/*
 * Fills the current path without an outline by using a fresh default pen instead of the selected
 * one.
 */
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal class FillPathRecord : StrokeAndFillPathRecord
    {
        protected override MetafilePen GetPen(ObjectStore objectStore)
        {
            return new MetafilePen { Pen = PlatformFactory.CreatePen(false) };
        }
    }
}
