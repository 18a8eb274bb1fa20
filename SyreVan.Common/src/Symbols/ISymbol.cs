using System;

namespace SyreVan.Symbols
{
    /// <summary>A picture shown in a cell or a piece of text: a library symbol, image data or a file.</summary>
    public interface ISymbol
    {
        /// <summary>The reference by which the picture is stored: "[LIB]path" for a library symbol, else a file name.</summary>
        string PictureReference { get; }

        SkinTone SkinTone { get; }

        event EventHandler SkinToneChanged;

        ISymbol Clone();

        /// <summary>True when the other symbol shows the same picture.</summary>
        bool ContentEquals(ISymbol symbol);
    }
}
