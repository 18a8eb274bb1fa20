/*
 * Reads a target point, y first and then x, and makes it the current drawing position without
 * drawing anything. Line records then start from this point.
 */
using System.IO;

namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{
    /// <summary>
    /// Moves the current position to the specified point
    /// </summary>
    internal class MoveToRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader,
                                            DrawingStateManager drawingStateManager)
        {
            short yPos = reader.ReadInt16();
            short xPos = reader.ReadInt16();

            drawingStateManager.DrawingPosition = new Common.Point(xPos, yPos);
        }
    }
}
