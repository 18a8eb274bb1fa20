using System.IO;

namespace SyreVan.Symbols.MetafileReader.Records.Emf;

/// <summary>
/// The EMR_RESTOREDC record restores the playback device context to a saved state. [MS-EMF].
///
/// https://msdn.microsoft.com/en-us/library/dd162605.aspx
/// </summary>
internal class RestoreDCRecord : RecordBase
{
    internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
    {
        // The index is 32 bits in an EMF, 16 in a WMF (this record reads both) and absent in an optimised EMF; it is
        // read and left, so that the optimised form keeps none.
        var start = reader.BaseStream.Position;
        int savedDC = EndOffset - start >= 4 ? reader.ReadInt32() : EndOffset - start >= 2 ? reader.ReadInt16() : -1;
        reader.BaseStream.Position = start;
        int count = savedDC < -1 ? -savedDC : 1;
        for (int i = 0; i < count; i++)
        {
            drawingStateManager.PopDrawingState();
        }
    }
}
