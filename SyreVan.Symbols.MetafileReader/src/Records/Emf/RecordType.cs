/*
 * Names the numeric EMF record types, clip region modes and poly-draw point kinds. Each value is
 * the number stored in the file, so a number read from the stream can be cast to the enum
 * directly: uint for records, byte for points.
 */
namespace SyreVan.Symbols.MetafileReader.Records.Emf
{
    /// <summary>The EMF record types read ([MS-EMF] 2.1.1).</summary>
    internal enum RecordType : uint
    {
        EMR_HEADER = 1,
        EMR_POLYLINETO = 6,
        EMR_SETWINDOWEXTEX = 9,
        EMR_SETWINDOWORGEX = 10,
        EMR_SETVIEWPORTEXTEX = 11,
        EMR_SETVIEWPORTORGEX = 12,
        EMR_EOF = 14,
        EMR_SETPOLYFILLMODE = 19,
        EMR_SETTEXTALIGN = 22,
        EMR_SETTEXTCOLOR = 24,
        EMR_MOVETOEX = 27,
        EMR_SAVEDC = 33,
        EMR_RESTOREDC = 34,
        EMR_SETWORLDTRANSFORM = 35,
        EMR_MODIFYWORLDTRANSFORM = 36,
        EMR_SELECTOBJECT = 37,
        EMR_CREATEPEN = 38,
        EMR_CREATEBRUSHINDIRECT = 39,
        EMR_DELETEOBJECT = 40,
        EMR_ELLIPSE = 42,
        EMR_RECTANGLE = 43,
        EMR_LINETO = 54,
        EMR_SETMITERLIMIT = 58,
        EMR_BEGINPATH = 59,
        EMR_ENDPATH = 60,
        EMR_CLOSEFIGURE = 61,
        EMR_FILLPATH = 62,
        EMR_STROKEANDFILLPATH = 63,
        EMR_STROKEPATH = 64,
        EMR_SELECTCLIPPATH = 67,
        EMR_STRETCHDIBITS = 81,
        EMR_EXTCREATEFONTINDIRECTW = 82,
        EMR_EXTTEXTOUTW = 84,
        EMR_POLYBEZIER16 = 85,
        EMR_POLYGON16 = 86,
        EMR_POLYLINE16 = 87,
        EMR_POLYBEZIERTO16 = 88,
        EMR_POLYLINETO16 = 89,
        EMR_POLYPOLYLINE16 = 90,
        EMR_POLYPOLYGON16 = 91,
        EMR_POLYDRAW16 = 92,
        EMR_EXTCREATEPEN = 95,
        EMR_GRADIENTFILL = 118,
    }

    /// <summary>How a new clip combines with the current one (GDI's RGN_*).</summary>
    internal enum RegionMode
    {
        /// <summary>
        /// RGN_COPY replaces the clip with the new region; the other modes intersect, unite,
        /// exclusive-or or subtract the two.
        /// </summary>
        RGN_AND = 1,
        RGN_OR = 2,
        RGN_XOR = 3,
        RGN_DIFF = 4,
        RGN_COPY = 5,
    }

    /// <summary>What a point of a poly-draw record does (GDI's PT_*).</summary>
    internal enum PointEnum : byte
    {
        /// <summary>
        /// PT_CLOSEFIGURE is a flag bit added to a line or Bezier point to close the figure after
        /// that point.
        /// </summary>
        PT_CLOSEFIGURE = 0x01,
        PT_LINETO = 0x02,
        PT_CLOSELINE = PT_LINETO | PT_CLOSEFIGURE,
        PT_BEZIERTO = 0x04,
        PT_CLOSEBEZIER = PT_BEZIERTO | PT_CLOSEFIGURE,
        /// <summary>
        /// PT_MOVETO equals PT_LINETO | PT_BEZIERTO (6 = 2 | 4), so testing either bit on its own
        /// also matches a move; compare the whole masked value instead.
        /// </summary>
        PT_MOVETO = 0x06,
    }
}
