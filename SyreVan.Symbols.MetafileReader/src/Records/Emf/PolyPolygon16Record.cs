/*
 * Reads several polygons, first the vertex count of each and then their 16-bit points, and draws
 * them as one filled, closed geometry.
 */
using System.IO;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal class PolyPolygon16Record : PolygonRecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            //rclBounds (16 bytes)
            reader.ReadIgnoredBytes(drawingStateManager, 16);

            var nPolys = reader.ReadUInt32Truncated(drawingStateManager);

            //From third field cPoints
            reader.ReadIgnoredBytes(drawingStateManager, 4);

            // The counts take 4 bytes each, so a polygon count that the remaining stream cannot
            // hold fails before allocation.
            if ((long)nPolys * 4 > reader.BaseStream.Length - reader.BaseStream.Position)
            {
                throw new EndOfStreamException();
            }

            var polyPolygonVertexCount = new uint[nPolys];
            for (var i = 0; i < nPolys; i++)
            {
                polyPolygonVertexCount[i] = reader.ReadUInt32Truncated(drawingStateManager);
            }

            var polyPolygonVertex = new Common.Point[nPolys][];
            for (var i = 0; i < nPolys; i++)
            {
                // Polygon i takes exactly polyPolygonVertexCount[i] points, so counts 3 and 4
                // consume seven points in order.
                polyPolygonVertex[i] = reader.ReadPoints16((int)polyPolygonVertexCount[i]);
            }

            DrawPolygons(drawingStateManager, polyPolygonVertex);
        }
    }
}
