/*
 * Reads a colour and stores it as the current text colour. TextOutRecord reads it back to build
 * the brush for each string it draws.
 */
using System.IO;
using SyreVan.Common;
namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{
    /// <summary>
    /// Sets the text colour.
    /// </summary>
    internal class SetTextColorRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, 
                                            DrawingStateManager drawingStateManager)
        {
            var color = reader.ReadColor();
            drawingStateManager.DrawingState.SetTextColor(color, this);
        }
    }
}
