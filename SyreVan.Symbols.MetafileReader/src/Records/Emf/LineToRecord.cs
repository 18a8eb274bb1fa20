/*
 * Adds a line from the current point to the record's point and ends the figure with EndPath(true).
 * It then draws the whole current path at once with the selected pen and brush. The path is marked
 * drawn, so a later BeginPathRecord discards its records instead of marking them unused.
 */
using System.IO;
using SyreVan.Common;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal class LineToRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            var point = reader.ReadPoint32TruncatedTo16(drawingStateManager);

            drawingStateManager.DrawingState.PathBuilder.LineTo(point);
            drawingStateManager.DrawingState.PathBuilder.EndPath(true);

            var platformPen = drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<MetafilePen>(this);
            var platformBrush = drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<PlatformBrush>(this);

            var platformGeometry = drawingStateManager.DrawingState.PathBuilder.GetGeometry();
            drawingStateManager.DrawingContext.DrawGeometry(platformBrush, platformPen.Pen, platformGeometry);
            drawingStateManager.DrawingState.PathBuilderDrawn = true;
            drawingStateManager.DrawingState.PathBuilderRecords.Add(this);
        }
    }
}
