using System.IO;
using SyreVan.Common;

namespace SyreVan.Symbols.MetafileReader.Records.Emf;

/// <summary>
/// The EMR_SETWINDOWEXTEX record defines the horizontal and vertical extents of the window for the playback
/// device context. [MS-EMF]
///
/// https://msdn.microsoft.com/en-us/library/dd145128.aspx
/// </summary>
internal class SetWindowExtEx : RecordBase
{
    internal override void ProcessRecord(
        BinaryReader          reader,
        DrawingStateManager drawingStateManager )
    {
        var size = new Size( reader.ReadUInt32Truncated( drawingStateManager ),
                             reader.ReadUInt32Truncated( drawingStateManager ) );

        drawingStateManager.Window = new Rect( drawingStateManager.Window.TopLeft, size );
    }
}
