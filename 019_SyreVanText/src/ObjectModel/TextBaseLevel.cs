namespace SyreVan.Text.ObjectModel
{
    public enum TextBaseLevel
    {
        Text,
        TextRun,
        SymbolRun,
        Paragraph,
        Document
    }
}
