/*
 * Provides the shared drawing for polygon and polyline records: each point array becomes one
 * figure of a single geometry built with the current fill rule. IsFilled and IsClosed default to
 * true, and subclasses override them to draw open lines.
 */
using SyreVan.Common;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal abstract class PolygonRecordBase : RecordBase
    {
        protected virtual bool IsFilled => true;
        protected virtual bool IsClosed => true;

        protected void DrawPolygon(DrawingStateManager drawingStateManager, Point[] points)
        {
            DrawPolygons(drawingStateManager, new[] { points });
        }

        protected void DrawPolygons(DrawingStateManager drawingStateManager, Point[][] points)
        {
            var platformGeometry = PlatformFactory.CreateStreamGeometry(
                drawingStateManager.DrawingState.PathBuilder.FillRule,
                points,
                true, IsClosed);

            // A filled shape drawn while the marker brush is selected is recorded only as its
            // bounds and is not drawn.
            if (IsFilled && drawingStateManager.IsWidgitMarkerBrushSelected())
            {
                //Replace brush with alvenia marker brush
                drawingStateManager.AddBoundsMarker(this, platformGeometry.Bounds);
            }
            else
            {
                var platformPen = drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<MetafilePen>(this);
                // Unfilled shapes get a null brush, so only the outline is stroked.
                var platformBrush = IsFilled ? drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<PlatformBrush>(this) : null;

                drawingStateManager.DrawingContext.DrawGeometry(platformBrush, platformPen.Pen, platformGeometry);
            }
        }
    }
}
