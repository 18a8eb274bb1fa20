/*
 * Closes and draws the current path with the selected pen and brush, then marks it drawn and adds
 * this record to the path records. GetPen, GetBrush and CloseAllFigures are the points that
 * subclasses change to stroke only or fill only.
 */
using System.IO;
using System.Linq;
using SyreVan.Common;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal class StrokeAndFillPathRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            if (CloseAllFigures)
            {
                drawingStateManager.DrawingState.PathBuilder.CloseAllFigures();
            }

            if (!drawingStateManager.DrawingState.PathBuilder.EndPath(true) && drawingStateManager.ByteOptimisations != null)
            {
                //If path did not end with already going back then remove CloseFigure etc because it cannot be drawn twice
                var lastRecord = drawingStateManager.DrawingState.PathBuilderRecords.LastOrDefault();
                // When CloseAllFigures is true, an EndPathRecord just before this record is
                // treated the same way as a CloseFigureRecord.
                if (lastRecord is CloseFigureRecord || (CloseAllFigures && lastRecord is EndPathRecord))
                {
                    drawingStateManager.ObjectStore.AddUnusedRecord(lastRecord);
                }
            }

            // The pen and brush come from virtual methods, so FillPathRecord and StrokePathRecord
            // can substitute their own.
            var platformPen = GetPen(drawingStateManager.ObjectStore);
            var platformBrush = GetBrush(drawingStateManager.ObjectStore);

            var platformGeometry = drawingStateManager.DrawingState.PathBuilder.GetGeometry();

            drawingStateManager.DrawingContext.DrawGeometry(platformBrush, platformPen.Pen, platformGeometry);

            // Marking the path drawn makes the next BeginPathRecord discard these records rather
            // than mark them unused.
            drawingStateManager.DrawingState.PathBuilderDrawn = true;
            drawingStateManager.DrawingState.PathBuilderRecords.Add(this);
        }

        protected virtual MetafilePen GetPen(ObjectStore objectStore)
        {
            return objectStore.GetSelectedObjectOrDefault<MetafilePen>(this);
        }

        protected virtual PlatformBrush GetBrush(ObjectStore objectStore)
        {
            return objectStore.GetSelectedObjectOrDefault<PlatformBrush>(this);
        }

        protected virtual bool CloseAllFigures => true;
    }
}
