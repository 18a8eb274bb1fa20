/*
 * Reads EMF records one at a time. It turns each record type into a record object that reads its
 * own fields and draws through the shared DrawingStateManager. The header is replayed from a
 * separately held byte array rather than the live stream. Records found at stream offset 0 take a
 * full 32-bit type, and later ones take a truncating read. When ByteOptimisations is present, the
 * reader also marks the bytes of each record's size field. TruncateRecord later subtracts the
 * count of those marks when it rewrites a size.
 */
using System.IO;
using System.Linq;
using SyreVan.Common;
using SyreVan.Symbols.MetafileReader.Records;
using SyreVan.Symbols.MetafileReader.Records.Emf;

namespace SyreVan.Symbols.MetafileReader.Readers;

internal sealed class EmfReader( byte[] header, bool optimised ) : MetafileReader( optimised )
{
    /// <summary>
    /// Raw bytes of the header record, which ProcessHeader replays in place of the caller's stream.
    /// </summary>
    private readonly byte[] _header = header;

    internal override bool ProcessHeader( BinaryReader reader, Stream stream, DrawingStateManager drawingStateManager )
    {
        // When optimising, the signature is swapped for its optimised form before anything is
        // read; the null-conditional call does nothing otherwise.
        ByteOptimisations?.Write( ImageFormatDetector.EmfSignatureOffset, ImageFormatDetector.OptimisedEmfSignature );

        // The header is parsed from its own stream starting at position 0, so ProcessRecord takes
        // the full 32-bit type path; the reader and stream arguments passed in are not used here.
        using var memoryStream       = new MemoryStream( _header );
        using var memoryBinaryReader = new BinaryReader( memoryStream );
        
        return ProcessRecord( memoryBinaryReader, memoryStream, drawingStateManager );
    }

    internal override bool ProcessRecord( BinaryReader reader, Stream stream, DrawingStateManager drawingStateManager )
    {
        // The position before the type is read picks the layout: at 0 the record has a 32-bit type
        // followed by an explicit size.
        var offset = stream.Position;

        var recordType = (RecordType) (offset == 0 ? reader.ReadUInt32() : reader.ReadUInt32TruncatedToByte( drawingStateManager ));
        // CreateRecord yields null for any type it does not list.
        var record     = CreateRecord( recordType );

        if( offset != 0 )
        {
            // Without optimisation, a record after the start reads no size field here: the record
            // reads its own fields, and only EMR_EOF ends the loop.
            if( ByteOptimisations is null )
            {
                record.ProcessRecord( reader, drawingStateManager );

                return recordType is RecordType.EMR_EOF;
            }
            
            // The four bytes just after the type, where the size field sits, get null entries;
            // TruncateRecord counts every null entry when it rewrites a size.
            ByteOptimisations?.Add( stream.Position,     null );
            ByteOptimisations?.Add( stream.Position + 1, null );
            ByteOptimisations?.Add( stream.Position + 2, null );
            ByteOptimisations?.Add( stream.Position + 3, null );
        }

        var recordSize = reader.ReadUInt32();

        // The size includes the 8 bytes of type and size already read, so they are taken off: a
        // size of 20 read with the position at 8 gives an end of 20.
        var endOfRecord = stream.Position + recordSize - 8;
        
        // EMR_EOF stops processing even when the base method returns false.
        return ProcessRecord( record, reader, stream, drawingStateManager, 8, endOfRecord ) || recordType == RecordType.EMR_EOF;
    }
    
    internal override long TruncateRecord( long recordStart, uint recordSize )
    {
        // The size is only written when no entry already covers recordStart + 4, which the null
        // markers from ProcessRecord do for later optimised records. The new size is the old one
        // less every null entry, so 100 with 12 null entries becomes 88.
        if( ByteOptimisations is not null && !ByteOptimisations.ContainsKey( recordStart + 4 ) )
            ByteOptimisations.Write( recordStart + 4, recordSize - (uint) ByteOptimisations.Count( b => !b.Value.HasValue ) );

        return 0;
    }

    protected override void SetFrameOptimisations( Rect frame )
    {
        // Frame adjustments are handed to HeaderRecord together with this reader's
        // ByteOptimisations.
        HeaderRecord.SetFrameOptimisations( frame, ByteOptimisations );
    }

    /// <summary>
    /// Maps each supported record type to a fresh record instance; any other type gives null.
    /// </summary>
    private RecordBase CreateRecord( RecordType recordType )
    {
        return recordType switch
        {
            RecordType.EMR_BEGINPATH => new BeginPathRecord(),
            RecordType.EMR_CLOSEFIGURE => new CloseFigureRecord(),
            RecordType.EMR_CREATEBRUSHINDIRECT => new CreateBrushIndirectRecord(),
            RecordType.EMR_CREATEPEN => new CreatePenRecord(),
            RecordType.EMR_DELETEOBJECT => new DeleteObjectRecord(),
            RecordType.EMR_ELLIPSE => new EllipseRecord(),
            RecordType.EMR_ENDPATH => new EndPathRecord(),
            RecordType.EMR_EOF => new EofRecord(),
            RecordType.EMR_EXTCREATEPEN => new ExtCreatePenRecord(),
            RecordType.EMR_EXTCREATEFONTINDIRECTW => new ExtCreateFontRecord(),
            RecordType.EMR_EXTTEXTOUTW => new CreateTextOutRecord(),
            RecordType.EMR_FILLPATH => new FillPathRecord(),
            RecordType.EMR_GRADIENTFILL => new GradientFillRecord(),
            RecordType.EMR_HEADER => new HeaderRecord(),
            RecordType.EMR_LINETO => new LineToRecord(),
            RecordType.EMR_MODIFYWORLDTRANSFORM => new ModifyWorldTransformRecord(),
            RecordType.EMR_MOVETOEX => new MoveToExRecord(),
            RecordType.EMR_POLYBEZIER16 => new PolyBezier16Record(),
            RecordType.EMR_POLYBEZIERTO16 => new PolyBezierTo16Record(),
            RecordType.EMR_POLYGON16 => new Polygon16Record(),
            RecordType.EMR_POLYLINE16 => new PolyLine16Record(),
            RecordType.EMR_POLYLINETO => new PolyLineToRecord(),
            RecordType.EMR_POLYLINETO16 => new PolyLineTo16Record(),
            RecordType.EMR_POLYPOLYGON16 => new PolyPolygon16Record(),
            RecordType.EMR_POLYPOLYLINE16 => new PolyPolyLine16Record(),
            RecordType.EMR_RECTANGLE => new RectangleRecord(),
            RecordType.EMR_RESTOREDC => new RestoreDCRecord(),
            RecordType.EMR_SAVEDC => new SaveDCRecord(),
            RecordType.EMR_SELECTOBJECT => new SelectObjectRecord(),
            RecordType.EMR_SETPOLYFILLMODE => new SetPolyFillModeRecord(),
            RecordType.EMR_SETMITERLIMIT => new SetMiterLimitRecord(),
            RecordType.EMR_SETTEXTALIGN => new SetTextAlignRecord(),
            RecordType.EMR_SETTEXTCOLOR => new SetTextColorRecord(),
            RecordType.EMR_SETVIEWPORTEXTEX => new SyreVan.Symbols.MetafileReader.Records.Emf.SetViewportExtEx(),
            RecordType.EMR_SETVIEWPORTORGEX => new SyreVan.Symbols.MetafileReader.Records.Emf.SetViewportOrgEx(),
            RecordType.EMR_SETWINDOWEXTEX => new SyreVan.Symbols.MetafileReader.Records.Emf.SetWindowExtEx(),
            RecordType.EMR_SETWINDOWORGEX => new SyreVan.Symbols.MetafileReader.Records.Emf.SetWindowOrgEx(),
            RecordType.EMR_SETWORLDTRANSFORM => new SetWorldTransformRecord(),
            RecordType.EMR_STROKEANDFILLPATH => new StrokeAndFillPathRecord(),
            RecordType.EMR_STROKEPATH => new StrokePathRecord(),
            RecordType.EMR_POLYDRAW16 => new PolyDraw16Record(),
            RecordType.EMR_STRETCHDIBITS => new StretchDIBitsRecord(),
            RecordType.EMR_SELECTCLIPPATH => new SelectClipPathRecord(),
            _ => null
        };
    }
}
