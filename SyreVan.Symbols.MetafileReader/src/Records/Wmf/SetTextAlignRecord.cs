/*
 * Reads 16 bits of alignment flags and stores them in the drawing state. It uses the same setter
 * that the EMF variant uses with its single byte.
 */
using System.IO;

namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{
    /// <summary>
    /// Sets the text alignment for an object.
    /// </summary>
    internal class SetTextAlignRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader,
                                            DrawingStateManager drawingStateManager)
        {
            var textAlignmentModes = (TextAlignmentModes)reader.ReadUInt16();
            drawingStateManager.DrawingState.SetTextAlignment(textAlignmentModes, this);
        }
    }
}
