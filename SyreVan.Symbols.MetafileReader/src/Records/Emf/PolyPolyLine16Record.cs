/*
 * Reads multiple polylines as PolyPolygon16Record does, but draws them open and unfilled.
 */
namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal class PolyPolyLine16Record : PolyPolygon16Record
    {
        protected override bool IsFilled => false;
        protected override bool IsClosed => false;
    }
}
