/*
 * Draws a straight segment from the current drawing position to a point read from the record,
 * using the selected pen and brush and the current fill rule. It then moves the current position
 * to that point, so the next line continues from it.
 */
using System.IO;
using SyreVan.Common;
using SyreVan.Drawing;
namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{
    /// <summary>
    /// Draws a line from current position to provided position using the current pen.
    /// </summary>
    internal class LineRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, 
                            DrawingStateManager drawingStateManager)
        {
            // The record stores y before x.
            short yPos = reader.ReadInt16();
            short xPos = reader.ReadInt16();

            var pen = drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<MetafilePen>(this);
            var brush = drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<PlatformBrush>(this);

            PlatformGeometry geometry = PlatformFactory.CreateLineGeometry(
                drawingStateManager.DrawingState.PathBuilder.FillRule,
                drawingStateManager.DrawingPosition,
                new Point(xPos, yPos));

            drawingStateManager.DrawingContext.DrawGeometry(brush, pen.Pen, geometry);
            drawingStateManager.DrawingPosition = new Point(xPos, yPos);
        }
    }
}
