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
        drawingStateManager.PopDrawingState();
    }
}
