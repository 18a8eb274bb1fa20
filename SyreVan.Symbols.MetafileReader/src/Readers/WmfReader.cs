/*
 * Reads the records of a Windows Metafile, one by one. The header pass sets the lowest object
 * index to 0 and reads the META_HEADER fields. Each later call reads a record's size and function,
 * stops at META_EOF, and otherwise maps the function to a record type. It hands that record, with
 * its header length and end offset, to the base class's ProcessRecord.
 */
using System.IO;
using SyreVan.Symbols.MetafileReader.Records;
using SyreVan.Symbols.MetafileReader.Records.Emf;
using SyreVan.Symbols.MetafileReader.Records.Wmf;

namespace SyreVan.Symbols.MetafileReader.Readers;

/// <summary>
/// Reads a Windows Metafile from its header ([MS-WMF] META_HEADER). Each record is its size in 16-bit words
/// (4 bytes), its function (2 bytes) and its parameters. Objects take the lowest free index from 0.
/// </summary>
internal sealed class WmfReader() : MetafileReader( false )
{
    /// <summary>
    /// The bytes read before a record's parameters: the 4-byte size in words plus the 2-byte
    /// function.
    /// </summary>
    private const int RecordHeaderLength = 6;

    internal override bool ProcessHeader( BinaryReader reader, Stream stream, DrawingStateManager drawingStateManager )
    {
        drawingStateManager.ObjectStore.ObjectStoreMin = 0;

        // The header record reads the META_HEADER fields itself from the reader, with the state
        // manager, before any other record is read.
        new Records.Wmf.HeaderRecord().ProcessRecord( reader, drawingStateManager );

        return false;
    }

    internal override bool ProcessRecord( BinaryReader reader, Stream stream, DrawingStateManager drawingStateManager )
    {
        // The position is taken before the size is read, so the end offset counts from the
        // record's first byte. For example, a record of 5 words that starts at offset 100 ends at
        // 100 + 2 × 5 = 110.
        var recordStart = stream.Position;
        var recordWords = reader.ReadUInt32();
        var function    = (RecordFunction) reader.ReadUInt16();

        // In this method, META_EOF is the only case that returns true, and it creates no record.
        if( function is RecordFunction.META_EOF )
            return true;

        // Sizes are in 16-bit words, so doubling gives bytes; the header length tells the base how
        // much of those bytes was already read.
        return ProcessRecord( CreateRecord( function ), reader, stream, drawingStateManager, RecordHeaderLength, recordStart + 2L * recordWords );
    }

    /// <summary>
    /// A WMF record is never cut short here: the result is 0 for every start and size.
    /// </summary>
    internal override long TruncateRecord( long recordStart, uint recordSize )
    {
        return 0;
    }

    private static RecordBase CreateRecord( RecordFunction function )
    {
        // Any function not listed here, including META_EOF if it came this way, maps to null.
        return function switch
        {
            RecordFunction.META_ARC => new ArcRecord(),
            RecordFunction.META_CREATEBRUSHINDIRECT => new CreateBrushRecord(),
            RecordFunction.META_CREATEFONTINDIRECT => new CreateFontRecord(),
            RecordFunction.META_CREATEPENINDIRECT => new Records.Wmf.CreatePenRecord(),
            RecordFunction.META_DELETEOBJECT => new Records.Wmf.DeleteObjectRecord(),
            RecordFunction.META_DIBCREATEPATTERNBRUSH => new DIBCreatePatternBrushRecord(),
            // Objects that are not drawn still take their index.
            RecordFunction.META_CREATEPATTERNBRUSH or RecordFunction.META_CREATEPALETTE or RecordFunction.META_CREATEREGION => new DIBCreatePatternBrushRecord(),
            RecordFunction.META_DIBSTRETCHBLT => new DIBStretchBltRecord(),
            RecordFunction.META_ELLIPSE => new Records.Wmf.EllipseRecord(),
            RecordFunction.META_EXTTEXTOUT => new ExtTextOutRecord(),
            RecordFunction.META_LINETO => new LineRecord(),
            RecordFunction.META_MOVETO => new MoveToRecord(),
            RecordFunction.META_POLYGON => new PolygonRecord(),
            RecordFunction.META_POLYLINE => new PolylineRecord(),
            RecordFunction.META_POLYPOLYGON => new PolypolygonRecord(),
            RecordFunction.META_RECTANGLE => new Records.Wmf.RectangleRecord(),
            RecordFunction.META_RESTOREDC => new RestoreDCRecord(),
            RecordFunction.META_ROUNDRECT => new RoundRectRecord(),
            RecordFunction.META_SAVEDC => new SaveDCRecord(),
            RecordFunction.META_SELECTOBJECT => new Records.Wmf.SelectObjectRecord(),
            RecordFunction.META_SETPOLYFILLMODE => new Records.Wmf.SetPolyFillModeRecord(),
            RecordFunction.META_SETTEXTALIGN => new Records.Wmf.SetTextAlignRecord(),
            RecordFunction.META_SETTEXTCOLOR => new Records.Wmf.SetTextColorRecord(),
            RecordFunction.META_SETVIEWPORTEXT => new SetViewPortExt(),
            RecordFunction.META_SETVIEWPORTORG => new SetViewportOrg(),
            RecordFunction.META_SETWINDOWEXT => new SetWindowExt(),
            RecordFunction.META_SETWINDOWORG => new SetWindowOrg(),
            RecordFunction.META_TEXTOUT => new TextOutRecord(),
            _ => null
        };
    }
}
