/*
 * Wraps another symbol and adds a border colour to it. The picture reference is read through from
 * the inner symbol, and the skin tone is fixed at Unspecified. Both setters raise a property
 * change notification. Clone builds a new wrapper around the same inner symbol instance rather
 * than a copy of it. ContentEquals compares the border colour and then the inner symbols.
 */
using SyreVan.ComponentModel;
using SyreVan.Symbols;
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Framework.Symbols
{
    public partial class CategorySymbol : ViewModelBase, ISymbol
    {
        private ISymbol _innerSymbol;
        private Common.Color _borderColor;

        public event System.EventHandler SkinToneChanged;

        public SkinTone SkinTone
        {
            // This is the same value for every instance, whatever the inner symbol's own skin tone
            // is.
            get { return SkinTone.Unspecified; }
        }

        public string PictureReference => InnerSymbol?.PictureReference;

        public CategorySymbol(ISymbol innerSymbol, Common.Color borderColor)
        {
            InnerSymbol = innerSymbol;
            BorderColor = borderColor;
        }

        public ISymbol InnerSymbol
        {
            get { return _innerSymbol; }
            set
            {
                _innerSymbol = value;
                NotifyOfPropertyChange(nameof(InnerSymbol));
            }
        }

        public Common.Color BorderColor
        {
            get { return _borderColor; }
            set
            {
                _borderColor = value;
                NotifyOfPropertyChange(nameof(BorderColor));
            }
        }

        public ISymbol Clone() => new CategorySymbol(InnerSymbol, BorderColor);

        /// <summary>
        /// When the other symbol's inner symbol is null, the two match only if this one's is null
        /// too. When the other's inner symbol is set, the result is whatever its ContentEquals
        /// returns for this inner symbol, which may be null.
        /// </summary>
        public bool ContentEquals(ISymbol symbol) => symbol is CategorySymbol other && other.BorderColor == BorderColor && (other.InnerSymbol?.ContentEquals(InnerSymbol) ?? InnerSymbol == null);
    }
}
