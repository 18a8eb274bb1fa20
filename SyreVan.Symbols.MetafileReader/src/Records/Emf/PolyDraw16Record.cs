/*
 * Draws a mixed path of moves, lines and Bezier curves, described by one type byte for each point
 * and clipped to the record's rectangle. The path is built in the shared PathBuilder and stroked
 * with the selected pen without a fill. It is then marked drawn and kept among the path records.
 */
using System.IO;
using SyreVan.Common;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal class PolyDraw16Record : PolygonRecordBase
    {
        protected override bool IsFilled => false;
        protected override bool IsClosed => false;

        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            var rect = reader.ReadRect32TruncatedTo16(drawingStateManager);

            var points = reader.ReadPoints16Truncated(drawingStateManager);

            // The type bytes follow all the points, so they can only be read once the point array
            // is complete.
            var polyDrawTypes = new PointEnum[points.Length];
            for (var i = 0; i < points.Length; i++)
            {
                polyDrawTypes[i] = (PointEnum) reader.ReadByte();
            }

            // The clip stays pushed only while this path is drawn; the Pop below removes it.
            drawingStateManager.DrawingContext.PushRectangleClip(rect);

            drawingStateManager.DrawingState.PathBuilder.BeginPath();
            for (var i = 0; i < points.Length; i++)
            {
                // Type values not named in the cases are skipped without changing the path.
                switch (polyDrawTypes[i])
                {
                    case PointEnum.PT_LINETO:
                        drawingStateManager.DrawingState.PathBuilder.LineTo(points[i]);
                        break;
                    case PointEnum.PT_MOVETO:
                        drawingStateManager.DrawingState.PathBuilder.EndPath();
                        drawingStateManager.DrawingState.PathBuilder.MoveTo(points[i]);
                        break;
                    case PointEnum.PT_BEZIERTO:
                        drawingStateManager.DrawingState.PathBuilder.AddBezierSegment(points[i], points[i + 1], points[i + 2], points[i + 2]);
                        // The three points of a curve are consumed together. For types MOVETO,
                        // BEZIERTO, BEZIERTO, CLOSEBEZIER, the curve uses points 1 to 3 and i
                        // lands on 3. That point's type closes the figure, and the loop ends.
                        i += 2;
                        if (polyDrawTypes[i] == PointEnum.PT_CLOSEBEZIER)
                            drawingStateManager.DrawingState.PathBuilder.EndPath(true);
                        break;
                    case PointEnum.PT_CLOSELINE:
                        drawingStateManager.DrawingState.PathBuilder.LineTo(points[i]);
                        drawingStateManager.DrawingState.PathBuilder.EndPath(true);
                        break;
                    case PointEnum.PT_CLOSEBEZIER:
                        drawingStateManager.DrawingState.PathBuilder.EndPath(true);
                        break;
                }
            }

            var platformPen = drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<MetafilePen>(this);
            // IsFilled is false for this record, so the brush stays null.
            var platformBrush = IsFilled ? drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<Drawing.PlatformBrush>(this) : null;

            var platformGeometry = drawingStateManager.DrawingState.PathBuilder.GetGeometry();

            drawingStateManager.DrawingContext.DrawGeometry(platformBrush, platformPen.Pen, platformGeometry);
            drawingStateManager.DrawingContext.Pop();
            drawingStateManager.DrawingState.PathBuilderDrawn = true;
            drawingStateManager.DrawingState.PathBuilderRecords.Add(this);
        }
    }
}
