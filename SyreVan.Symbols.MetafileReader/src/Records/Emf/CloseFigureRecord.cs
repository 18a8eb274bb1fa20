/*
 * Ends the current figure with EndPath(true); when that reports a change the record joins the
 * path's records, otherwise ObjectStore marks it unused.
 */
using System.IO;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal class CloseFigureRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            if (drawingStateManager.DrawingState.PathBuilder.EndPath(true))
            {
                drawingStateManager.DrawingState.PathBuilderRecords.Add(this);
            }
            else
            {
                drawingStateManager.ObjectStore.AddUnusedRecord(this);
            }
        }
    }
}
