/*
 * Groups TextRun children under an optional ISymbol. Changing the symbol raises SymbolChanged,
 * then runs the text-change chain up the tree. Two runs merge only when neither has a symbol. In
 * XML a LibrarySymbol is written as its picture reference in the Symbol attribute, and any other
 * symbol's picture reference goes in Image, so reading rebuilds only library symbols and leaves
 * the others as Image names.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using SyreVan.Symbols;

namespace SyreVan.Text.ObjectModel
{
    /// <summary>
    /// Text shown under one symbol. A library symbol is written by its reference; any other symbol
    /// by its file name in <see cref="Image"/>, which the reader of the XML resolves to the picture.
    /// </summary>
    [XmlRoot("s")]
    public class SymbolRun : TextBase
    {
        private const string SymbolAttributeName = "Symbol";
        private const string ImageAttributeName = "Image";

        private ISymbol _symbol;

        public event EventHandler SymbolChanged;

        public override TextBaseLevel TextBaseLevel
        {
            get { return TextBaseLevel.SymbolRun; }
        }

        public ISymbol Symbol
        {
            get { return _symbol; }
            set
            {
                // == on the interface compares references, so assigning a different but equal
                // symbol object still raises both events.
                if (_symbol == value)
                {
                    return;
                }
                _symbol = value;
                SymbolChanged?.Invoke(this, EventArgs.Empty);
                OnTextChanged();
            }
        }

        /// <summary>The file name of a picture that is not a library symbol.</summary>
        public string Image { get; set; }

        public override TextBase Clone()
        {
            // The symbol is copied through its own Clone, and a null symbol stays null.
            return CloneChildrenInto(new SymbolRun { Symbol = Symbol?.Clone(), Image = Image });
        }

        public override bool ContentEquals(TextBase textBase)
        {
            var other = textBase as SymbolRun;
            // Two runs without a symbol count as equal here, while one with a symbol and one
            // without do not.
            return other != null
                && (Symbol == null ? other.Symbol == null : other.Symbol != null && Symbol.ContentEquals(other.Symbol))
                && Image == other.Image
                && base.ContentEquals(textBase);
        }

        protected override bool IsValidChild(TextBase child)
        {
            return child is TextRun;
        }

        public override bool CanMergeWith(TextBase other)
        {
            // The cast depends on base.CanMergeWith having already required the same type, and &&
            // evaluates that check first.
            return base.CanMergeWith(other) && Symbol == null && ((SymbolRun)other).Symbol == null;
        }

        protected override void ReadAttributes(XmlReader reader)
        {
            var symbol = reader.GetAttribute(SymbolAttributeName);
            if (!string.IsNullOrEmpty(symbol))
            {
                // An empty Symbol attribute is treated as absent.
                Symbol = new LibrarySymbol(symbol);
            }
            // Image is read even when a Symbol was found, and a missing attribute sets it to null.
            Image = reader.GetAttribute(ImageAttributeName);
        }

        protected override void WriteAttributes(XmlWriter writer)
        {
            if (Symbol is LibrarySymbol)
            {
                writer.WriteAttributeString(SymbolAttributeName, Symbol.PictureReference);
            }
            // For a non-library symbol its PictureReference replaces Image. Otherwise Image is
            // written when set, so a library run can carry both attributes.
            var image = Symbol != null && !(Symbol is LibrarySymbol) ? Symbol.PictureReference : Image;
            if (image != null)
            {
                writer.WriteAttributeString(ImageAttributeName, image);
            }
        }
    }
}
