using SyreVan.Text.ObjectModel;

namespace SyreVan.Text.TextProcessing.TextReplacement
{
    public interface IPhraseReplacer
    {
        /// <summary>
        ///  Gets replacement text for specified text.
        /// </summary>
        /// <param name="original">The text to search for</param>
        TextBase GetReplacementPhrase(string original, out int lengthReplaced);
    }
}
