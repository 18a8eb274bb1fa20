/*
 * Names WMF record function numbers, polygon fill modes and text alignment bits. Each value is the
 * number stored in the file, so values read from records cast to these enums directly; the
 * alignment masks are meant to be ANDed with the stored value.
 */
namespace SyreVan.Symbols.MetafileReader.Records.Wmf
{
    /// <summary>The WMF record functions read ([MS-WMF] 2.1.1.1).</summary>
    internal enum RecordFunction : ushort
    {
        META_EOF = 0x0000,
        META_SAVEDC = 0x001E,
        META_SETPOLYFILLMODE = 0x0106,
        META_RESTOREDC = 0x0127,
        META_SELECTOBJECT = 0x012D,
        META_SETTEXTALIGN = 0x012E,
        META_DIBCREATEPATTERNBRUSH = 0x0142,
        META_DELETEOBJECT = 0x01F0,
        META_CREATEPATTERNBRUSH = 0x01F9,
        META_CREATEPALETTE = 0x00F7,
        META_SETTEXTCOLOR = 0x0209,
        META_SETWINDOWORG = 0x020B,
        META_SETWINDOWEXT = 0x020C,
        META_SETVIEWPORTORG = 0x020D,
        META_SETVIEWPORTEXT = 0x020E,
        META_LINETO = 0x0213,
        META_MOVETO = 0x0214,
        META_POLYGON = 0x0324,
        META_POLYLINE = 0x0325,
        META_ELLIPSE = 0x0418,
        META_RECTANGLE = 0x041B,
        META_TEXTOUT = 0x0521,
        META_POLYPOLYGON = 0x0538,
        META_ROUNDRECT = 0x061C,
        META_CREATEREGION = 0x06FF,
        META_ARC = 0x0817,
        META_CREATEPENINDIRECT = 0x02FA,
        META_CREATEFONTINDIRECT = 0x02FB,
        META_CREATEBRUSHINDIRECT = 0x02FC,
        META_EXTTEXTOUT = 0x0A32,
        META_DIBSTRETCHBLT = 0x0B41,
    }

    /// <summary>A polygon's fill mode (GDI's ALTERNATE and WINDING).</summary>
    internal enum PolygonFillMode
    {
        /// <summary>
        /// ALTERNATE fills by even-odd crossings, while WINDING fills every region with a non-zero
        /// winding count.
        /// </summary>
        ALTERNATE = 1,
        WINDING = 2,
    }

    /// <summary>Text alignment (GDI's TA_*); each mask's value is also its last option.</summary>
    internal enum TextAlignmentModes
    {
        TA_NOUPDATECP = 0,
        /// <summary>
        /// When bit 1 is set, text is drawn at the current position and that position is updated.
        /// </summary>
        TA_UPDATECP_MASK = 1,
        TA_RIGHT = 2,
        /// <summary>
        /// ANDed with the mask, 0 means left, 2 right and 6 centred.
        /// </summary>
        TA_ALIGNMENTMASK = 6,
        TA_VERT_ALIGNMENT_MASK = 8,
        /// <summary>
        /// ANDed with the mask, 0 means top, 8 bottom and 24 baseline.
        /// </summary>
        TA_BASELINE_MASK = 24,
    }
}
