/*
 * Reads a 16-bit brush style and adds a brush to the object store. BS_NULL becomes a transparent
 * brush without reading a colour; every other style reads a 4-byte colour.
 */
using System.IO;
using SyreVan.Common;
using SyreVan.Drawing;

namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{
    internal class CreateBrushRecord : RecordBase
    {
        internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
        {
            var brushStyle = (BrushStyle)reader.ReadUInt16();

            PlatformSolidColorBrush brush;
            if (brushStyle == BrushStyle.BS_NULL)
            {
                brush = PlatformFactory.CreateSolidColorBrush(Colors.Transparent, true);
            }
            else
            {
                // Styles other than solid only log a warning and are still drawn as a solid
                // colour.
                if (brushStyle != BrushStyle.BS_SOLID)
                {
                    Logger.Instance.Warn("Brush style not implemented.");
                }
                brush = drawingStateManager.ObjectStore.CreateSolidColorBrush(reader.ReadColor());
            }
            drawingStateManager.ObjectStore.Add(null, brush, this);
        }

    }
}
