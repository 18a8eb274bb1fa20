using System;
using SyreVan.Symbols.SymbolLibraryService;

namespace SyreVan.Symbols
{
    /// <summary>
    /// A symbol of an installed symbol library, named by a reference "[LIB]path", e.g.
    /// "[GRID3X]star.wmf". A skin tone other than Default is kept in the reference, so it is saved
    /// with the picture reference and read back from it.
    /// </summary>
    public class LibrarySymbol : ISymbol
    {
        private SkinTone _skinTone;

        public LibrarySymbol(string reference)
        {
            SymbolReference = new SymbolReference(reference);
            _skinTone = SymbolReference.SkinTone;
        }

        public event EventHandler SkinToneChanged;

        /// <summary>The parsed reference, without the skin tone.</summary>
        public SymbolReference SymbolReference { get; }

        public SkinTone SkinTone
        {
            get { return _skinTone; }
            set
            {
                if (_skinTone == value)
                    return;
                _skinTone = value;
                SkinToneChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public string PictureReference => SymbolReference.ToString(SkinTone);

        public ISymbol Clone()
        {
            return new LibrarySymbol(PictureReference);
        }

        public bool ContentEquals(ISymbol symbol)
        {
            return symbol is LibrarySymbol other
                && string.Equals(SymbolReference.ToString(), other.SymbolReference.ToString(), StringComparison.OrdinalIgnoreCase)
                && SkinTone == other.SkinTone;
        }

        public override string ToString()
        {
            return PictureReference;
        }
    }
}
