using System.IO;

namespace SyreVan.Symbols.MetafileReader.Records.Emf;

/// <summary>
/// specifies the current text color in the playback device context. [MS-EMF] <br/>
/// https://msdn.microsoft.com/en-us/library/cc242915.aspx
/// </summary>
internal class SetTextColorRecord : RecordBase
{
    internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
    {
        drawingStateManager.DrawingState.SetTextColor( reader.ReadColorTruncated( drawingStateManager ), this );
    }
}
