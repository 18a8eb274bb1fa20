using System.IO;
using SyreVan.Common;
namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{
    /// <summary>
    ///  Specifies the logical coordinates of the point that maps to the viewport origin.
    /// </summary>
    internal class SetWindowOrg : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader,
                                            DrawingStateManager drawingStateManager)
        {          
            int yDesiredTop = reader.ReadInt16();
            int xDesiredTop = reader.ReadInt16();
            Point newOrigin = new Point(xDesiredTop, yDesiredTop);

            drawingStateManager.Window = new Rect(newOrigin, drawingStateManager.Window.Size);

            //FIX: Covers badly coded providers/SVG drawing programs. Not sure where sign is derived from really.
            // N.b. probably Y coordinates are reversed since they start earlier here than in Windows.
            if(drawingStateManager.OriginalSize.Y < 0){
                yDesiredTop = -yDesiredTop;
            }

            if(drawingStateManager.OriginalSize.X < 0){
                xDesiredTop = -xDesiredTop;
            }

            newOrigin = new Point(xDesiredTop, yDesiredTop);

            drawingStateManager.Window = new Rect(newOrigin, drawingStateManager.Window.Size);
        }
    }
}
