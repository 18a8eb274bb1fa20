/*
 * A paragraph node takes only SymbolRun children and carries a text alignment. The alignment is
 * copied into clones, compared in ContentEquals and read from and written to an XML attribute.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace SyreVan.Text.ObjectModel
{
    [XmlRoot("p")]
    public class Paragraph : TextBase
    {
        private const string TextAlignmentAttributeName = "TextAlignment";

        private TextAlignment _textAlignment;

        public override TextBaseLevel TextBaseLevel
        {
            get { return TextBaseLevel.Paragraph; }
        }

        public TextAlignment TextAlignment
        {
            get { return _textAlignment; }
            set
            {
                // Setting the same value returns here, so a no-op assignment raises neither
                // PropertyChanged nor TextChanged.
                if (_textAlignment == value)
                {
                    return;
                }
                _textAlignment = value;
                OnPropertyChanged("TextAlignment");
                // The text is unchanged, but OnTextChanged raises TextChanged on this paragraph
                // and each ancestor, so listeners on the document also hear of alignment changes.
                OnTextChanged();
            }
        }

        public override TextBase Clone()
        {
            return CloneChildrenInto(new Paragraph { TextAlignment = TextAlignment });
        }

        public override bool ContentEquals(TextBase textBase)
        {
            return textBase is Paragraph other && other.TextAlignment == TextAlignment && base.ContentEquals(textBase);
        }

        protected override bool IsValidChild(TextBase child)
        {
            return child is SymbolRun;
        }

        /// <summary>
        /// This ends the recursion of TextBase.SetParagraphAlignment at paragraph level, and
        /// ignoreErrors has no effect here.
        /// </summary>
        public override void SetParagraphAlignment(TextAlignment alignment, bool ignoreErrors)
        {
            TextAlignment = alignment;
        }

        protected override void ReadAttributes(XmlReader reader)
        {
            var alignment = reader.GetAttribute(TextAlignmentAttributeName);
            if (alignment != null)
            {
                // A missing attribute keeps the default alignment, and Enum.Parse throws on a name
                // that is not a TextAlignment member.
                TextAlignment = (TextAlignment)Enum.Parse(typeof(TextAlignment), alignment);
            }
        }

        protected override void WriteAttributes(XmlWriter writer)
        {
            writer.WriteAttributeString(TextAlignmentAttributeName, TextAlignment.ToString());
        }
    }
}
