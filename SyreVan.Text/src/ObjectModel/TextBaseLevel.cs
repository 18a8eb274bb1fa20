/*
 * Levels of text structure; several names alias the Text or TextRun values.
 */
namespace SyreVan.Text.ObjectModel
{
    public enum TextBaseLevel
    {
        Text,
        Separator = Text,
        UnambiguousText = Text,
        TextRun,
        Word = TextRun,
        SymbolRun,
        Paragraph,
        Document
    }
}
