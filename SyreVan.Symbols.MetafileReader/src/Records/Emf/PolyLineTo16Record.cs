/*
 * Extends the current figure with a straight segment to each 16-bit point in turn; it draws
 * nothing itself and adds the record to the path records.
 */
using System.IO;
using SyreVan.Common;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal class PolyLineTo16Record : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            //rclBounds (16 bytes)
            reader.ReadIgnoredBytes(drawingStateManager, 16);

            var points = reader.ReadPoints16Truncated(drawingStateManager);

            for (var i = 0; i < points.Length; i++)
            {
                drawingStateManager.DrawingState.PathBuilder.AddLineSegment(points[i], points[i]);
            }

            drawingStateManager.DrawingState.PathBuilderRecords.Add(this);
        }
    }
}
