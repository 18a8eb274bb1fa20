/*
 * Starts a new path in the shared PathBuilder and resets the list of records that make up that
 * path. When BeginPath reports a new path, the earlier records are dropped if they were drawn or
 * clipped, and otherwise handed to ObjectStore as unused. When it reports no new path, this record
 * itself is unused.
 */
using System.IO;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal class BeginPathRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            if (drawingStateManager.DrawingState.PathBuilder.BeginPath())
            {
                if (drawingStateManager.DrawingState.PathBuilderDrawn || drawingStateManager.DrawingState.PathBuilderClipped)
                {
                    //Previous paths drawn so discard them
                    drawingStateManager.DrawingState.PathBuilderClipped = false;
                    drawingStateManager.DrawingState.PathBuilderDrawn = false;
                }
                else
                {
                    //Already stored path this is a continuation non-path record
                    foreach (var record in drawingStateManager.DrawingState.PathBuilderRecords)
                    {
                        drawingStateManager.ObjectStore.AddUnusedRecord(record);
                    }
                }

                // Clearing the list and then adding this record makes it the first entry of the
                // new path's record list.
                drawingStateManager.DrawingState.PathBuilderRecords.Clear();
                drawingStateManager.DrawingState.PathBuilderRecords.Add(this);
            }
            else
            {
                drawingStateManager.ObjectStore.AddUnusedRecord(this);
            }
        }
    }
}
