/*
 * A single-line piece of text that cannot hold a newline or start or end with a space. SetText
 * enforces these rules on every assignment and then raises the text-changed notification. Clone
 * goes back through the constructor, so copies are checked by the same rules.
 */
using System.Linq;

namespace SyreVan.Text.ObjectModel
{
    public class UnambiguousText : Text
    {
        private string _text;

        public override string Text
        {
            get { return _text; }
        }

        public UnambiguousText(string text)
        {
            this.SetText(text);
        }
        public void SetText(string value)
        {
            if (value == null)
	        {
                throw new System.ArgumentNullException();
	        }
            if (value.ToCharArray().Any(c => c == '\n'))
	        {
                throw new System.ArgumentException("New line is not allowed in UnambiguousText.  Use a Separator instead.");
	        }
            // Only the ' ' character is checked here, and an empty string passes.
            if (value.StartsWith(" ") || value.EndsWith(" ")) {
                throw new System.ArgumentException("Text must not start or end with a space.");
            }
            _text = value;
            this.OnTextChanged();
        }

        public override TextBase Clone()
        {
            return new UnambiguousText(_text);
        }

        public override bool ContentEquals(TextBase textBase)
        {
            var utb = textBase as UnambiguousText;
            // The texts are compared with ==, which is ordinal and case-sensitive, unlike the
            // case-insensitive style comparison in TextRun.
            return utb != null && this.Text == utb.Text;
        }
    }
}
