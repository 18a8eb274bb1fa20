/*
 * Skips the bounds rectangle and draws one filled, closed polygon from 16-bit points using
 * PolygonRecordBase.
 */
using System.IO;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal class Polygon16Record : PolygonRecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            //rclBounds (16 bytes)
            reader.ReadIgnoredBytes(drawingStateManager, 16);

            DrawPolygon(drawingStateManager, reader.ReadPoints16Truncated(drawingStateManager));
        }
    }
}
