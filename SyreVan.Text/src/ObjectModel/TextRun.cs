/*
 * A run of text with one shared style, stored as Text children parsed from a string and written to
 * XML as a "r" element. The style object is created once per run and watched, so any change to it
 * raises the run's text-changed notification. ReadXml and WriteXml use the same attribute names,
 * so a written run can be read back with its style. Attributes are written only for style values
 * that are set, and reading sets only the attributes that are present.
 */
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace SyreVan.Text.ObjectModel
{
    [XmlRoot("r")]
    public class TextRun : TextBase, IXmlSerializable
    {
        private const string FontStyleAttributeName = "FontStyle";
        private const string FontWeightAttributeName = "FontWeight";
        private const string TextDecorationAttributeName = "TextDecoration";

        public override TextBaseLevel TextBaseLevel
        {
            get { return TextBaseLevel.TextRun; }
        }
        public TextStyle TextStyle { get; private set; }
        public TextRun()
        {
            TextStyle = new TextStyle();
            // The handler forwards every style property change to OnTextChanged. Listeners on the
            // run therefore see style edits as well as text edits.
            TextStyle.PropertyChanged += OnTextStylePropertyChanged;
        }

        private void OnTextStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnTextChanged();
        }

        public TextRun(string text)
            : this()
        {
            var texts = ObjectModel.Text.Parse(text);
            foreach (var t in texts) {
                this.Children.Add(t);
            }
        }
        public override TextBase Clone()
        {
            var result = new TextRun();
            foreach (var c in this.Children) {
                result.Children.Add(c.Clone());
            }
            // The style is copied value by value into the clone's own TextStyle, so later edits to
            // either run do not affect the other.
            result.SetTextStyle(this.TextStyle, false);
            return result;
        }

        public override bool ContentEquals(TextBase textBase)
        {
            var tr = textBase as TextRun;
            if (tr == null) {
                return false;
            }
            // The styles are compared through their string forms, ignoring case, before the
            // children are compared.
            return
                (string.Compare(tr.TextStyle.ToString(),
                this.TextStyle.ToString(),
                System.StringComparison.CurrentCultureIgnoreCase) == 0)
                && base.ContentEquals(textBase);
        }

        protected override bool IsValidChild(TextBase child)
        {
            // IsSubclassOf excludes the type itself, so only types derived from Text are accepted
            // as children, and a plain Text is not.
            return child.GetType().GetTypeInfo().IsSubclassOf(typeof(Text));
        }

        public override bool CanMergeWith(TextBase other)
        {
            // The && short-circuits, so the cast to TextRun runs only after base.CanMergeWith has
            // accepted other. Runs merge only when their styles are equal by value.
            return base.CanMergeWith(other) && this.TextStyle == ((TextRun)other).TextStyle;
        }

        public override void SetTextStyle(TextStyle source, bool ignoreErrors)
        {
            source.CopyTo(this.TextStyle);
            this.OnTextChanged();
        }

        #region IXmlSerializable Members

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // Each style attribute is optional and is parsed by name. Setting a value raises
            // PropertyChanged and so a text-changed notification.
            var str = reader.GetAttribute(FontStyleAttributeName);
            if (str != null) {
                this.TextStyle.FontStyle = (FontStyle)FontStyle.Parse(typeof(FontStyle), str);
            }
            str = reader.GetAttribute(FontWeightAttributeName);
            if (str != null) {
                this.TextStyle.FontWeight = (FontWeight)FontWeight.Parse(typeof(FontWeight), str);
            }
            str = reader.GetAttribute(TextDecorationAttributeName);
            if (str != null) {
                this.TextStyle.TextDecoration = (TextDecoration)TextDecoration.Parse(typeof(TextDecoration), str);
            }
            var text = reader.ReadElementContentAsString();

            // ReadElementContentAsString has already moved the reader past the element, so the old
            // children are replaced with the parsed content.
            this.Children.Clear();
            var texts = ObjectModel.Text.Parse(text);
            foreach (var t in texts) {
                this.Children.Add(t);
            }
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            if (this.TextStyle.FontStyle != null) {
                writer.WriteAttributeString(FontStyleAttributeName, this.TextStyle.FontStyle.ToString());
            }
            if (this.TextStyle.FontWeight != null) {
                writer.WriteAttributeString(FontWeightAttributeName, this.TextStyle.FontWeight.ToString());
            }
            if (this.TextStyle.TextDecoration != null) {
                writer.WriteAttributeString(TextDecorationAttributeName, this.TextStyle.TextDecoration.ToString());
            }

            // A run holding only a separator is written as CDATA, which keeps its characters
            // verbatim, instead of as escaped text. ReadXml reads either form back as plain
            // content.
            if (this.Children.Count == 1 && this.Children[0] is SeparatorText) {
                writer.WriteCData(this.Children[0].Text);
                return;
            }

            writer.WriteString(this.Text);
        }
        #endregion
    }
}
