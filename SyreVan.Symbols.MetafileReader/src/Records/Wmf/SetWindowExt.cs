/*
 * Reads the window extents and replaces the window size, keeping its top-left corner. Negative
 * extents are made positive. Each negative extent also negates the matching origin coordinate and
 * pushes a flip transform onto the drawing context, so drawing is mirrored on that axis.
 */
using System.IO;
using SyreVan.Common;
using SyreVan.Drawing;
namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{
    /// <summary>
    /// Specifies the x-extents and y-extents of the window.
    /// (window maps points to logical coordinates).
    /// </summary>
    internal class SetWindowExt : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader,
                                            DrawingStateManager drawingStateManager)
        {
            double height = reader.ReadInt16();
            double width = reader.ReadInt16();

            // The signed extents are kept before they are normalised, because SetWindowOrg checks
            // their signs to decide whether to negate its origin.
            drawingStateManager.OriginalSize = new Point(width, height);

            Point newStartPos = drawingStateManager.Window.TopLeft;

            //This if statement covers badly coded providers/SVG drawing programs.
            if (width < 0){
                Logger.Instance.Warn("SetWindowExt record contains negative size.");
                newStartPos.X = -newStartPos.X;
                // Scales by -1 about (0, 0). This record pushes the transform and does not pop it.
                drawingStateManager.DrawingContext.PushTransform(PlatformFactory.CreateScaleTransform(-1.0, 1.0, 0.0, 0.0));
                width = -width;
            }

            if(height < 0){
                Logger.Instance.Warn("SetWindowExt record contains negative size.");
                newStartPos.Y = -newStartPos.Y;
                drawingStateManager.DrawingContext.PushTransform(PlatformFactory.CreateScaleTransform(1.0, -1.0, 0.0, 0.0));
                height = -height;
            }

            Size newSize = new Size(width, height);

            drawingStateManager.Window = new Rect(newStartPos, newSize);
        }
    }
}
