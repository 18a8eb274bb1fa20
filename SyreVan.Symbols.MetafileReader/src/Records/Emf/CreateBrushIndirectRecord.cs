/*
 * Reads a brush-creation record and builds a solid colour brush, or a transparent one for
 * null-style brushes. It stores the brush in the shared object store under the record's id. When
 * the style carries the optimised-select flag, it also selects the brush at once.
 */
using System.IO;
using SyreVan.Common;
using SyreVan.Drawing;
using SyreVan.Symbols.MetafileReader.Records.Wmf;

namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    /// <summary>
    /// Creates a brush type for the metafile.
    /// </summary>
    internal class CreateBrushIndirectRecord : RecordBase
    {
        internal BrushStyle BrushStyle;

        internal override void ProcessRecord(BinaryReader reader,
                                                   DrawingStateManager drawingStateManager)
        {
            uint brushId = reader.ReadUInt32Truncated(drawingStateManager);
            this.BrushStyle = (BrushStyle)reader.ReadUInt32TruncatedToByte(drawingStateManager);

            PlatformSolidColorBrush brush;
            // Any BS_NULL bit takes this branch, and no colour is read from the stream in that
            // case.
            if ((this.BrushStyle & BrushStyle.BS_NULL) != 0)
            {
                brush = PlatformFactory.CreateSolidColorBrush(Colors.Transparent, true);
            }
            else
            {
                Color brushcolour = reader.ReadColorTruncated(drawingStateManager);

                brush = drawingStateManager.ObjectStore.CreateSolidColorBrush(brushcolour);
            }

            drawingStateManager.ObjectStore.Add(brushId, brush, this);

            // All OPTIMISED_SELECT bits must be set. The brush is added first so that its id
            // resolves when it is selected.
            if ((this.BrushStyle & BrushStyle.OPTIMISED_SELECT) == BrushStyle.OPTIMISED_SELECT)
            {
                drawingStateManager.ObjectStore.SelectObject(brushId, this);
            }
        }
    }
}
