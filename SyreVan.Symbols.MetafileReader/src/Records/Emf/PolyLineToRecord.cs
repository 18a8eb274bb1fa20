/*
 * Extends the current figure with a straight segment to each point, reading a 32-bit count and
 * then 32-bit points truncated to 16 bits.
 */
using System.IO;
using SyreVan.Common;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal class PolyLineToRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            //rclBounds (16 bytes)
            reader.ReadIgnoredBytes(drawingStateManager, 16);

            var cptl = reader.ReadUInt32Truncated(drawingStateManager);

            // A count of zero adds no segments but still keeps the record with the path.
            for (uint i = 0; i < cptl; i++)
            {
                var point = reader.ReadPoint32TruncatedTo16(drawingStateManager);
                drawingStateManager.DrawingState.PathBuilder.AddLineSegment(point, point);
            }

            drawingStateManager.DrawingState.PathBuilderRecords.Add(this);
        }
    }
}
