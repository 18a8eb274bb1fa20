using SyreVan.Symbols;

namespace SyreVan.Grids.Storage.Grid3.Common
{
    /// <summary>
    /// Describes a run of text with an optional symbol
    /// </summary>
    public class TextAndSymbol
    {
        public string Text { get; private set; }

        public ISymbol Symbol { get; private set; }

        public TextAndSymbol(string text, ISymbol symbol)
        {
            Text = text;
            Symbol = symbol;
        }
    }
}
