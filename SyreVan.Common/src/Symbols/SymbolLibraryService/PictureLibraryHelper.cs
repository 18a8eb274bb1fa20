namespace SyreVan.Symbols.SymbolLibraryService
{
    /// <summary>
    /// Converts between a library's id as it stands in picture references ("[WIDGIT]") and its key,
    /// the id without brackets ("WIDGIT"), used for search sources and settings.
    /// </summary>
    public static class PictureLibraryHelper
    {
        public static string ConvertLibraryIdToKey(string libraryId)
        {
            if (string.IsNullOrEmpty(libraryId))
                return string.Empty;
            return libraryId.Length >= 2 && libraryId[0] == '[' && libraryId[libraryId.Length - 1] == ']'
                ? libraryId.Substring(1, libraryId.Length - 2)
                : libraryId;
        }

        public static string ConvertLibraryKeyToId(string libraryKey)
        {
            return "[" + ConvertLibraryIdToKey(libraryKey) + "]";
        }
    }
}
