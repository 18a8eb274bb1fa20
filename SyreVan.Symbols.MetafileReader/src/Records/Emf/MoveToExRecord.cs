/*
 * Ends the open figure and starts a new one at the record's point.
 */
using System.IO;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal class MoveToExRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            var point = reader.ReadPoint32TruncatedTo16(drawingStateManager);

            var pathEnded = drawingStateManager.DrawingState.PathBuilder.EndPath();
            var pathSet = drawingStateManager.DrawingState.PathBuilder.MoveTo(point);

            // The record is kept with the path when either call changed the builder; when neither
            // did, it has no effect and ObjectStore marks it unused.
            if (pathEnded || pathSet)
            {
                drawingStateManager.DrawingState.PathBuilderRecords.Add(this);
            } else
            {
                drawingStateManager.ObjectStore.AddUnusedRecord(this);
            }
        }
    }
}
