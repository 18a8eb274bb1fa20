/*
 * Holds one separator character as a leaf node. Through MustBeAtPosition it tells
 * TextBase.CanMergeWith where that character must sit, which keeps runs around it from being
 * merged.
 */
namespace SyreVan.Text.ObjectModel
{
    /// <summary>A space or a new line. It stands alone in its TextRun and SymbolRun; a new line begins a paragraph.</summary>
    public class SeparatorText : Text
    {
        private readonly char _character;

        public SeparatorText(char character)
        {
            _character = character;
        }

        public override string Text
        {
            get { return _character.ToString(); }
        }

        public static bool IsSeparator(char c)
        {
            // Only ' ' and '\n' count, so tabs and '\r' stay inside words: Text.Parse turns
            // "a\r\nb" into "a\r", "\n", "b".
            return c == ' ' || c == '\n';
        }

        public override TextBase Clone()
        {
            return new SeparatorText(_character);
        }

        public override bool ContentEquals(TextBase textBase)
        {
            return textBase is SeparatorText && textBase.Text == Text;
        }

        public override bool MustBeAtPosition(TextBaseLevel level, TextBasePosition position)
        {
            // A separator claims both ends at SymbolRun level and every level that compares lower.
            // It claims only the first position of a Paragraph, and only for a new line.
            return level <= TextBaseLevel.SymbolRun
                || (_character == '\n' && level == TextBaseLevel.Paragraph && position == TextBasePosition.First);
        }
    }
}
