namespace SyreVan.Text.TextProcessing.Symboliser
{
    public enum PredictiveSearch
    {
        ExactMatch,
        StartOfWord
    }
}
