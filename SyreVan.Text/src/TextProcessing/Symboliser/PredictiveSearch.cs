/*
 * Search matching modes; each name aliases 0 or 1, except ExcludeOptional, which is 2.
 */
namespace SyreVan.Text.TextProcessing.Symboliser
{
    public enum PredictiveSearch
    {
        ExactMatch,
        StartOfWord,
        Off = ExactMatch, On = StartOfWord,
        ExcludeOptional, Default = StartOfWord, StartsWith = StartOfWord,
        None = ExactMatch
    }
}
