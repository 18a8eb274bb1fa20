/*
 * Reads none of the record's data; a transparent brush is added to the object store in its place.
 */
using System.IO;
using SyreVan.Common;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{
    internal class DIBCreatePatternBrushRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            drawingStateManager.ObjectStore.Add(null, PlatformFactory.CreateSolidColorBrush(Colors.Transparent, true), this);
        }
    }
}
