/*
 * Sets the fill rule of the shared PathBuilder: the value 2 selects Nonzero and any other value
 * selects EvenOdd, so 1 and 0 both give EvenOdd. A record that leaves the rule unchanged is
 * reported to ObjectStore as unused.
 */
using System.IO;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    internal class SetPolyFillModeRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            var value = reader.ReadUInt32TruncatedToByte(drawingStateManager) == 2 ? PlatformFillRule.Nonzero : PlatformFillRule.EvenOdd;
            if (drawingStateManager.DrawingState.PathBuilder.FillRule == value)
            {
                //No change then ignore
                drawingStateManager.ObjectStore.AddUnusedRecord(this);
            }
            else
            {
                drawingStateManager.DrawingState.PathBuilder.FillRule = value;
            }
        }
    }
}
