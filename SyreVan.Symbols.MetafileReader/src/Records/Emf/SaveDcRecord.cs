using System.IO;

namespace SyreVan.Symbols.MetafileReader.Records.Emf;

/// <summary>
/// The EMR_SAVEDC record saves the current state of the playback device context for later restoration. [MS-EMF].
///
/// https://msdn.microsoft.com/en-us/library/cc244990.aspx
/// </summary>
internal class SaveDCRecord : RecordBase
{
    internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
    {
        drawingStateManager.PushDrawingState();
    }
}
