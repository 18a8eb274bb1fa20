namespace SyreVan.Text.ObjectModel
{
    public enum TextBaseLevel
    {
        Text,
        Separator = Text,
        UnambiguousText = Text,
        Word = Text,
        TextRun,
        SymbolRun,
        Paragraph,
        Document
    }
}
