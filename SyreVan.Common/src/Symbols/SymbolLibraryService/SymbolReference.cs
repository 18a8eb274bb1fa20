using System;

namespace SyreVan.Symbols.SymbolLibraryService
{
    /// <summary>
    /// A parsed picture reference. A library reference is "[LIB]symbol-id", e.g. "[GRID3X]star.wmf";
    /// anything else (a file name or path) is not a library reference. A skin tone chosen for a
    /// library symbol follows the symbol id as "?skintone=Name".
    /// </summary>
    public class SymbolReference
    {
        private const string SkinToneMarker = "?skintone=";

        public SymbolReference(string reference)
        {
            Reference = reference ?? string.Empty;
            string symbolPart = Reference;

            int skinToneIndex = Reference.IndexOf(SkinToneMarker, StringComparison.OrdinalIgnoreCase);
            if (skinToneIndex >= 0)
            {
                Enum.TryParse(Reference.Substring(skinToneIndex + SkinToneMarker.Length), true, out SkinTone skinTone);
                SkinTone = skinTone;
                symbolPart = Reference.Substring(0, skinToneIndex);
            }

            int close = symbolPart.IndexOf(']');
            if (symbolPart.StartsWith("[", StringComparison.Ordinal) && close > 1)
            {
                IsLibraryReference = true;
                LibraryId = symbolPart.Substring(0, close + 1);
                SymbolId = symbolPart.Substring(close + 1);
            }
            else
            {
                LibraryId = string.Empty;
                SymbolId = symbolPart;
            }
        }

        /// <summary>The reference as given.</summary>
        public string Reference { get; }

        public bool IsDefined => !string.IsNullOrWhiteSpace(Reference);

        public bool IsLibraryReference { get; }

        /// <summary>The library's id with its brackets, e.g. "[GRID3X]"; empty for other references.</summary>
        public string LibraryId { get; }

        /// <summary>The library's id without its brackets, e.g. "GRID3X".</summary>
        public string LibraryKey => PictureLibraryHelper.ConvertLibraryIdToKey(LibraryId);

        /// <summary>The symbol's path inside its library, or the whole reference for other references.</summary>
        public string SymbolId { get; }

        public SkinTone SkinTone { get; }

        /// <summary>The reference without its skin tone.</summary>
        public override string ToString()
        {
            return LibraryId + SymbolId;
        }

        /// <summary>The reference with the given skin tone, which is left out when it is Default.</summary>
        public string ToString(SkinTone skinTone)
        {
            return skinTone == SkinTone.Default ? ToString() : ToString() + SkinToneMarker + skinTone;
        }
    }
}
