/*
 * Reads a single byte of alignment flags and reinterprets it as the WMF alignment enum. This lets
 * both record formats share one text-alignment setter on the drawing state.
 */
using System.IO;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    /// <summary>
    /// Sets the text alignment for an object.
    /// </summary>
    internal class SetTextAlignRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader,
                                            DrawingStateManager drawingStateManager)
        {
            var textAlignmentModes = (Wmf.TextAlignmentModes)reader.ReadByte();
            drawingStateManager.DrawingState.SetTextAlignment(textAlignmentModes, this);
        }
    }
}
