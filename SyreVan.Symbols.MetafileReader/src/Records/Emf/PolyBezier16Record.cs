/*
 * Builds an open Bezier figure from 16-bit points: the first point is the start, and each
 * following triple is one cubic segment.
 */
using System.IO;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal class PolyBezier16Record : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            //rclBounds (16 bytes)
            reader.ReadIgnoredBytes(drawingStateManager, 16);

            var points = reader.ReadPoints16Truncated(drawingStateManager);

            if (points.Length > 0)
            {
                drawingStateManager.DrawingState.PathBuilder.MoveTo(points[0]);
            }

            for (var i = 1; i < points.Length; i += 3)
            {
                // The end point is passed twice; with seven points, this makes segments from
                // points 1 to 3 and from points 4 to 6.
                drawingStateManager.DrawingState.PathBuilder.AddBezierSegment(points[i], points[i + 1], points[i + 2],
                    points[i + 2]);
            }

            drawingStateManager.DrawingState.PathBuilder.EndPath(false);
            drawingStateManager.DrawingState.PathBuilderRecords.Add(this);
        }
    }
}
