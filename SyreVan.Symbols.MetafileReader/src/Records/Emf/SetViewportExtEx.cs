using System.IO;
using SyreVan.Common;

namespace SyreVan.Symbols.MetafileReader.Records.Emf;

/// <summary>
/// The EMR_SETVIEWPORTEXTEX record defines the horizontal and vertical extents of the viewport for the playback
/// device context.
///
/// https://msdn.microsoft.com/en-us/library/cc242953.aspx
/// </summary>
internal class SetViewportExtEx : RecordBase
{
    internal override void ProcessRecord(
        BinaryReader          reader,
        DrawingStateManager drawingStateManager )
    {
        var size = new Size( reader.ReadUInt32Truncated( drawingStateManager ),
                             reader.ReadUInt32Truncated( drawingStateManager ) );

        drawingStateManager.Viewport = new Rect( drawingStateManager.Viewport.TopLeft, size );
    }
}
