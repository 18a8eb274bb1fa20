/*
 * Moves the viewport origin to the point given in an EMR_SETVIEWPORTORGEX record.
 */
using System.IO;
using SyreVan.Common;

namespace SyreVan.Symbols.MetafileReader.Records.Emf;

/// <summary>
/// The EMR_SETVIEWPORTORGEX record defines the viewport origin for the playback device context.
///
/// https://msdn.microsoft.com/en-us/library/cc242914.aspx
/// </summary>
internal class SetViewportOrgEx : RecordBase
{
    internal override void ProcessRecord(
        BinaryReader          reader,
        DrawingStateManager drawingStateManager )
    {
        // The point is read through the truncating reader; both branches below keep the current
        // viewport size and replace only its origin.
        var newOrigin = reader.ReadPoint32TruncatedTo16( drawingStateManager );

        if( newOrigin.X == 0 &&
            newOrigin.Y == 0 )
        {
            drawingStateManager.Viewport = new Rect( newOrigin, drawingStateManager.Viewport.Size );
        }
        else
            drawingStateManager.Viewport = new Rect( newOrigin, drawingStateManager.Viewport.Size );
    }
}
