using SyreVan.Text.ObjectModel;

namespace SyreVan.Text.TextProcessing
{
    public partial class TextContext
    {
        /// <param name="text">The text the context is taken from.</param>
        /// <param name="insertionPoint">The insertion point; the end of the text when null.</param>
        /// <param name="selectionAnchor">The other end of the selection, if any.</param>
        public TextContext(TextBase text, int? insertionPoint = null, int? selectionAnchor = null)
            : base(text.Text, insertionPoint ?? text.Text.Length, false, selectionAnchor)
        {
            _text = text;
        }
    }
}
