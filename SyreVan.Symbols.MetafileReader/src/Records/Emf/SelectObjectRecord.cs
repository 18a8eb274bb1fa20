/*
 * Selects a stored graphics object by index. When optimising, a select that directly follows its
 * creating record is folded into that record's bytes.
 */
using System.IO;

namespace SyreVan.Symbols.MetafileReader.Records.Emf;

/// <summary>
/// The EMR_SELECTOBJECT record specifies a graphics object for the playback device context. [MS-EMF] <br/>
/// https://msdn.microsoft.com/en-us/library/cc242407.aspx
/// </summary>
internal class SelectObjectRecord : RecordBase
{
    internal override void ProcessRecord(BinaryReader reader, DrawingStateManager drawingStateManager)
    {
        // SelectObject hands back the record that created the selected object, which supplies the
        // offsets checked below.
        var selected = drawingStateManager.ObjectStore.SelectObject( reader.ReadUInt32TruncatedToIndex( drawingStateManager ), this );

        if( drawingStateManager.ByteOptimisations is not null )
        {
            // Only a creating record that ends exactly where this select begins qualifies; with
            // anything in between, nothing is rewritten.
            if( selected.EndOffset == StartOffset )
            {
                // Selected objects of any other record type are left unchanged.
                switch( selected )
                {
                    case CreateBrushIndirectRecord createBrushIndirectRecord:
                        // The style byte at offset 12 of the creating record becomes the style
                        // ORed with 0xF0, so style 1 becomes 0xF1, and this select record is
                        // marked unused.
                        drawingStateManager.ByteOptimisations.Add( selected.StartOffset + 12,
                                                                   (byte) ((int) createBrushIndirectRecord.BrushStyle | 0xF0) );
                        drawingStateManager.ObjectStore.AddUnusedRecord( this );
                        break;
                    case CreatePenRecord createPenRecord:
                        drawingStateManager.ByteOptimisations.Add( selected.StartOffset + 12,
                                                                   (byte) ((int) createPenRecord.PenStyle | 0xF0) );
                        drawingStateManager.ObjectStore.AddUnusedRecord( this );
                        break;
                    case ExtCreatePenRecord extCreatePenRecord:
                        // For extended pens the style byte sits at offset 28 instead.
                        drawingStateManager.ByteOptimisations.Add( selected.StartOffset + 28,
                                                                   (byte) ((int) extCreatePenRecord.PenStyle | 0xF0) );
                        drawingStateManager.ObjectStore.AddUnusedRecord( this );
                        break;
                }
            }
        }
    }
}
