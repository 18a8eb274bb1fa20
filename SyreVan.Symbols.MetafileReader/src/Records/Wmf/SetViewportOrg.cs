using System.IO;
using SyreVan.Common;
namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{
    /// <summary>
    ///  Specifies the device coordinates of the viewport.
    ///  This maps to the logical coordinates from SetWindowOrg.
    /// </summary>
    internal class SetViewportOrg : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, 
                                            DrawingStateManager drawingStateManager)
        {            
            short yDesiredTop = reader.ReadInt16();
            short xDesiredTop = reader.ReadInt16();

            Point newOrigin = new Point(xDesiredTop, yDesiredTop);

            drawingStateManager.Viewport = new Rect(newOrigin, drawingStateManager.Viewport.Size);
        }
    }
}
