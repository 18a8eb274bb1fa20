/*
 * Continues the current figure from its current point with cubic Bezier segments, one for each
 * triple of 16-bit points, and leaves the figure open.
 */
using System.IO;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal class PolyBezierTo16Record : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            //rclBounds (16 bytes)
            reader.ReadIgnoredBytes(drawingStateManager, 16);

            var points = reader.ReadPoints16Truncated(drawingStateManager);

            // With six points, this adds two segments, ending at points 2 and 5.
            for (var i = 0; i < points.Length; i += 3)
            {
                drawingStateManager.DrawingState.PathBuilder.AddBezierSegment(points[i], points[i + 1], points[i + 2], points[i + 2]);
            }

            drawingStateManager.DrawingState.PathBuilderRecords.Add(this);
        }
    }
}
