namespace SyreVan.Symbols.MetafileReader.Records
{
    /// <summary>A pen's style, end cap and join (GDI's PS_*), and the optimised metafile's select flag.</summary>
    internal enum PenStyle
    {
        PS_SOLID = 0x0000,
        PS_DASH = 0x0001,
        PS_DOT = 0x0002,
        PS_DASHDOT = 0x0003,
        PS_DASHDOTDOT = 0x0004,
        PS_NULL = 0x0005,
        PS_INSIDEFRAME = 0x0006,
        PS_USERSTYLE = 0x0007,
        PS_ALTERNATE = 0x0008,
        PS_STYLE_MASK = 0x000F,

        /// <summary>The optimised metafile selects the object as it creates it.</summary>
        OPTIMISED_SELECT = 0x00F0,

        PS_ENDCAP_SQUARE = 0x0100,
        PS_ENDCAP_FLAT = 0x0200,
        PS_ENDCAP_MASK = 0x0F00,
        PS_JOIN_BEVEL = 0x1000,
        PS_JOIN_MITER = 0x2000,
        PS_JOIN_MASK = 0xF000,
    }

    /// <summary>A pen's type, as the third byte of its style.</summary>
    internal enum PenType : byte
    {
        PS_COSMETIC = 0x0,
        PS_GEOMETRIC = 0x1,
        PS_TYPE_MASK = 0xF,
    }

    /// <summary>A brush's style (GDI's BS_*), and the optimised metafile's select flag.</summary>
    internal enum BrushStyle
    {
        BS_SOLID = 0,
        BS_NULL = 1,

        /// <summary>The optimised metafile selects the object as it creates it.</summary>
        OPTIMISED_SELECT = 0xF0,
    }
}
