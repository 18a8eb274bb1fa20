/*
 * Draws WMF polygon-family records and the rectangle variants. Polygon, polyline and polypolygon
 * records read their points and pass them to a shared base. The base fetches the selected pen and
 * brush and builds one stream geometry using the fill rule last set by SetPolyFillModeRecord;
 * subclasses change only whether that geometry is closed and filled. Rectangle and
 * rounded-rectangle records read their bounds and draw directly with the selected pen and brush.
 */
using System;
using System.IO;
using SyreVan.Common;
using SyreVan.Drawing;
namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{
    /// <summary>
    /// Base for point-list records. Pen, brush, closing and filling are virtual, so a subclass can
    /// vary them without repeating the drawing code.
    /// </summary>
    internal abstract class PolygonRecordBase : RecordBase
    {
        protected virtual MetafilePen GetPen(ObjectStore objectStore){
            return objectStore.GetSelectedObjectOrDefault<MetafilePen>(this);
        }

        protected virtual PlatformBrush GetBrush(ObjectStore objectStore){
            return objectStore.GetSelectedObjectOrDefault<PlatformBrush>(this);
        }

        protected virtual bool IsClosed => true;

        protected virtual bool IsFilled => true;

        protected void DrawPolygon(DrawingStateManager drawingStateManager, Point[] points)
        {
            this.DrawPolygons(drawingStateManager, new Point[][] { points });
        }

        /// <summary>
        /// All contours go into a single geometry, so where they overlap the fill rule decides
        /// which areas count as holes.
        /// </summary>
        protected void DrawPolygons(DrawingStateManager drawingStateManager, Point[][] points)
        {
            var pen = this.GetPen(drawingStateManager.ObjectStore);
            var brush = this.GetBrush(drawingStateManager.ObjectStore);

            // The fill rule is read from the path builder at draw time, so it reflects the latest
            // SetPolyFillMode record.
            PlatformGeometry geometry = PlatformFactory.CreateStreamGeometry(
                drawingStateManager.DrawingState.PathBuilder.FillRule,
                points,
                this.IsFilled,
                this.IsClosed);

            drawingStateManager.DrawingContext.DrawGeometry(brush, pen.Pen, geometry);
        }
    }

    /// <summary>
    /// Draws a polygon with given x,y points.
    /// </summary>
    internal class PolygonRecord : PolygonRecordBase
    {
        internal override void ProcessRecord(BinaryReader reader,
                                            DrawingStateManager drawingStateManager)
        {
            // A 16-bit point count comes first, then that many points.
            int noPoints = reader.ReadInt16();
            Point[] points = reader.ReadPoints16(noPoints);

            DrawPolygon(drawingStateManager, points);
        }
    }

    /// <summary>
    /// Draws a line of given x,y points.
    /// </summary>
    internal class PolylineRecord : PolygonRecordBase
    {
        /// <summary>
        /// These flags make the geometry open and unfilled, while the selected brush is still
        /// passed to the draw call.
        /// </summary>
        protected override bool IsClosed => false;

        protected override bool IsFilled => false;

        internal override void ProcessRecord(BinaryReader reader,
                                            DrawingStateManager drawingStateManager)
        {
            int noPoints = reader.ReadInt16();
            Point[] points = reader.ReadPoints16(noPoints);

            DrawPolygon(drawingStateManager, points);
        }
    }

    /// <summary>
    /// Draws a complex polygon with holes.
    /// </summary>
    internal class PolypolygonRecord : PolygonRecordBase
    {
        internal override void ProcessRecord(BinaryReader reader,
                                            DrawingStateManager drawingStateManager)
        {
            //Num polygons
            UInt16 noContours = reader.ReadUInt16();

            // All contour counts come before any point data, so they are read into this table
            // first. For 2 contours of 4 and 3 points, the header is 6 bytes and 28 bytes of
            // points follow.
            UInt16[] noPoints = new UInt16[noContours];

            for (int i = 0; i < noContours; i++){
                noPoints[i] = reader.ReadUInt16();
            }

            Point[][] allPoints = new Point[noContours][];

            for (int i = 0; i < noContours; i++){
                Point[] points = new Point[noPoints[i]];

                for (int j = 0; j < noPoints[i]; j++){
                    Point point = new Point();
                    // Here each point is read x first, then y.
                    point.X = reader.ReadInt16();
                    point.Y = reader.ReadInt16();
                    points[j] = point;
                }
                allPoints[i] = points;
            }

            DrawPolygons(drawingStateManager, allPoints);
        }
    }

    /// <summary>
    /// Sets polygon fill mode to alternate or winding
    /// </summary>
    internal class SetPolyFillModeRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader,
                                            DrawingStateManager drawingStateManager)
        {
            PolygonFillMode fillmode = (PolygonFillMode)reader.ReadUInt16();

            // Only ALTERNATE and WINDING change the rule; any other value is logged and the
            // previous rule stays in force.
            switch (fillmode)
            {
                case PolygonFillMode.ALTERNATE:
                    drawingStateManager.DrawingState.PathBuilder.FillRule = PlatformFillRule.EvenOdd;
                    break;
                case PolygonFillMode.WINDING:
                    drawingStateManager.DrawingState.PathBuilder.FillRule = PlatformFillRule.NonZero;
                    break;
                default:
                    Logger.Instance.Warn("Unknown value for SetPolyFillMode.");
                    break;
            }
        }
    }

    /// <summary>
    /// Draws a rectangle with given x,y bounds
    /// </summary>
    internal class RectangleRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader,
                                            DrawingStateManager drawingStateManager)
        {
            // Bounds are stored bottom, right, top, left. The rectangle is anchored at (left, top)
            // with absolute width and height, so left 10 and right 0 give a rectangle from x 10 to
            // x 20.
            short bottom = reader.ReadInt16();
            short right = reader.ReadInt16();
            short top = reader.ReadInt16();
            short left = reader.ReadInt16();

            //Create a new Rect that is topLeft addressed with height and width instead of bottom and right
            Rect rectangle = new Rect(new Point(left, top),
                                      new Size(Math.Abs(right - left), Math.Abs(bottom - top)));

            var pen = drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<MetafilePen>(this);
            var brush = drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<PlatformBrush>(this);

            drawingStateManager.DrawingContext.DrawRectangle(brush, pen.Pen, rectangle);
        }
    }

    /// <summary>
    /// Draws a rounded rectangle with given x,y bounds.
    /// </summary>
    internal class RoundRectRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader,
                                            DrawingStateManager drawingStateManager)
        {
            // The corner size comes before the bounds, height first.
            short cornerRadiusHeight = reader.ReadInt16();
            short cornerRadiusWidth = reader.ReadInt16();
            short bottom = reader.ReadInt16();
            short right = reader.ReadInt16();
            short top = reader.ReadInt16();
            short left = reader.ReadInt16();

            //Create a new Rect that is topLeft addressed with height and width instead of bottom and right
            Rect rectangle = new Rect(new Point(left, top),
                                      new Size(Math.Abs(right - left), Math.Abs(bottom - top)));

            var pen = drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<MetafilePen>(this);
            var brush = drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<PlatformBrush>(this);

            // The stored corner sizes are halved before being passed as radii, so a stored width
            // of 20 gives an x radius of 10.
            drawingStateManager.DrawingContext.DrawRoundedRectangle(brush, pen.Pen, rectangle, cornerRadiusWidth / 2.0, cornerRadiusHeight / 2.0);
        }
    }
}
