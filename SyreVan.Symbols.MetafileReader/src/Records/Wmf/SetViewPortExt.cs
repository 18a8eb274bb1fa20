/*
 * Reads the viewport extents, height first and then width, and turns any negative value positive
 * with a warning. It then replaces the viewport size while keeping its top-left corner.
 */
using System.IO;
using SyreVan.Common;

namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{    
    /// <summary>
    /// Specifies the x-extents and y-extents of the viewport.
    /// (viewport maps logical coordinates to device coordinates).
    /// </summary>
    internal class SetViewPortExt : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader,
                                            DrawingStateManager drawingStateManager)
        {
            double height = reader.ReadInt16();
            double width = reader.ReadInt16();

            // Unlike the window extent record, no mirroring transform is pushed here; an extent of
            // -300 simply becomes 300.
            if(width < 0){
                Logger.Instance.Warn("SetWindowExt record contains negative size.");
                width = -width;
            }

            if(height < 0){
                Logger.Instance.Warn("SetWindowExt record contains negative size.");
                height = -height;
            }

            Size newSize = new Size(width, height);

            drawingStateManager.Viewport = new Rect(drawingStateManager.Viewport.TopLeft, newSize);
        }
    }
}
