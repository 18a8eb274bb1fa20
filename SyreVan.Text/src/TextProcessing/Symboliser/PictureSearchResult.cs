/*
 * Records one picture search hit: its caption, its symbol image and the source that produced it.
 * Caption and source are readonly, but a subclass can still reset Image through its protected
 * setter.
 */
using SyreVan.Symbols;

namespace SyreVan.Text.TextProcessing.Symboliser
{
    public class PictureSearchResult
    {
        private readonly string _caption;
        private readonly IPictureSearchSource _searchSource;

        public string Caption
        {
            get { return _caption; }
        }

        public ISymbol Image { get; protected set; }

        public IPictureSearchSource SearchSource
        {
            get { return _searchSource; }
        }

        public PictureSearchResult(string caption, ISymbol image, IPictureSearchSource searchSource)
        {
            _caption = caption;
            Image = image;
            _searchSource = searchSource;
        }
    }
}
