namespace SyreVan.Grids.Storage
{
    public enum ArchiveLanguageContentType
    {
        Pictures,
        Prediction,
        Spelling,
        Phrases,
        Recordings,
        RecordingsIndex
    }
}
