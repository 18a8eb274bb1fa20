/*
 * Contract that maps a single word to a replacement word.
 */
namespace SyreVan.Text.TextProcessing.TextReplacement
{
    public interface IWordReplacer
    {
        string GetReplacementWord(string original);
    }
}
