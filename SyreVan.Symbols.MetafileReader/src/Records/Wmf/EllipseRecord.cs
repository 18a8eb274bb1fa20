/*
 * Reads a bounding box as bottom, right, top, left and draws an ellipse inside it with the
 * selected pen and brush. DrawEllipse is also called by ArcRecord when an arc's start and end
 * points coincide.
 */
using System;
using System.IO;
using SyreVan.Common;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{
    internal class EllipseRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            Int16 bottom = reader.ReadInt16();
            Int16 right = reader.ReadInt16();
            Int16 top = reader.ReadInt16();
            Int16 left = reader.ReadInt16();
            var rect = new Rect(left, top, right - left, bottom - top);

            DrawEllipse(drawingStateManager, rect, this);
        }

        /// <summary>
        /// For an inside-frame pen, the bounds shrink by half the thickness on each side so the
        /// stroke stays within them; thickness 4 turns a 100-wide box into 96. The ellipse is then
        /// centred on the box with half its width and height as radii.
        /// </summary>
        public static void DrawEllipse(DrawingStateManager drawingStateManager, Rect bounds, RecordBase record)
        {
            MetafilePen pen = drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<MetafilePen>(record);
            PlatformBrush brush = drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<PlatformBrush>(record);

            if (pen.IsInsideFrame)
                bounds.Inflate(-pen.Pen.Thickness / 2, -pen.Pen.Thickness / 2);

            var strictBounds = bounds;
            var point = new Point((strictBounds.Left + strictBounds.Right) / 2,
                                  (strictBounds.Top + strictBounds.Bottom) / 2);

            drawingStateManager.DrawingContext.DrawEllipse(brush, pen.Pen, point, strictBounds.Width / 2, strictBounds.Height / 2);
        }
    }
}
