/*
 * Draws an ellipse fitted to a rectangle read from the record, using the selected pen and brush.
 */
using System.IO;
using SyreVan.Common;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal class EllipseRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            var rect = reader.ReadRect32TruncatedTo16(drawingStateManager);

            var platformPen = drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<MetafilePen>(this);
            var platformBrush = drawingStateManager.ObjectStore.GetSelectedObjectOrDefault<PlatformBrush>(this);

            // Inside-frame pens keep their stroke within the rectangle by shrinking it by half the
            // pen thickness on each side; for example, thickness 4 turns a 100 by 50 rectangle
            // into 96 by 46, which gives radii 48 and 23 about the centre.
            if (platformPen.IsInsideFrame)
            {
                rect.Inflate(-platformPen.Pen.Thickness / 2, -platformPen.Pen.Thickness / 2);
            }

            var ellipseRect = rect;
            var ellipseCenter = new Point((ellipseRect.Left + ellipseRect.Right) / 2, (ellipseRect.Top + ellipseRect.Bottom) / 2);

            drawingStateManager.DrawingContext.DrawEllipse(platformBrush, platformPen.Pen, ellipseCenter,
                ellipseRect.Width / 2, ellipseRect.Height / 2);
        }
    }
}
