using System.IO;
using SyreVan.Common;

namespace SyreVan.Symbols.MetafileReader.Records.Emf;

/// <summary>
/// The EMR_SETWINDOWORGEX record specifies which window point maps to the viewport origin (0,0). [MS-EMF].
///
/// https://msdn.microsoft.com/en-us/library/cc244806.aspx
/// </summary>
internal class SetWindowOrgEx : RecordBase
{
    internal override void ProcessRecord(
        BinaryReader          reader,
        DrawingStateManager drawingStateManager )
    {
        var newOrigin = reader.ReadPoint32TruncatedTo16( drawingStateManager );

        if( newOrigin.X == 0 &&
            newOrigin.Y == 0 )
        {
            drawingStateManager.Window = new Rect( newOrigin, drawingStateManager.Window.Size );
        }
        else
            drawingStateManager.Window = new Rect( newOrigin, drawingStateManager.Window.Size );
    }
}
