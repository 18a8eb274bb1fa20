/*
 * Draws an EMR_RECTANGLE with the selected pen and brush, unless the rectangle is recorded as a
 * bounds marker instead.
 */
using SyreVan.Common;
using SyreVan.Drawing;
using SyreVan.Symbols.SymbolLibraryService;
using System.IO;

namespace SyreVan.Symbols.MetafileReader.Records.Emf;

/// <summary>
/// The EMR_RECTANGLE record specifies a rectangle. The rectangle is outlined by using the current pen and filled by
/// using the current brush. [MS-EMF]. <br/>
/// https://docs.microsoft.com/en-gb/openspecs/windows_protocols/ms-emf/f233ccf0-8636-45e0-9027-a3c63242a619
/// </summary>
internal class RectangleRecord : RecordBase
{
    internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
    {
        var rect = reader.ReadRect32TruncatedTo16( drawingStateManager );

        // A rectangle becomes a bounds marker and is not drawn when the marker brush is selected,
        // or when the library is one of the two listed and the rectangle starts at 0,0.
        if( drawingStateManager.IsWidgitMarkerBrushSelected()                                                                                   ||
            ( ( drawingStateManager.PictureLibrary == KnownPictureLibraries.SaTechnology          || 
                drawingStateManager.PictureLibrary == KnownPictureLibraries.WidgitOnline ) &&
              rect.X == 0
              && rect.Y == 0 ) )
        {
            drawingStateManager.AddBoundsMarker( this, rect );
            return;
        }

        // Whatever pen and brush are currently selected are used, or the store's defaults if none
        // are.
        var pen   = drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<MetafilePen>( this );
        var brush = drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<PlatformBrush>( this );

        // An inside-frame pen pulls the rectangle in by half its thickness, for example by 2 on
        // each Inflate argument for a thickness of 4.
        if( pen.IsInsideFrame )
            rect.Inflate( -pen.Pen.Thickness / 2, -pen.Pen.Thickness / 2 );

        drawingStateManager.DrawingContext.DrawRectangle( brush, pen.Pen, rect );
    }
}
