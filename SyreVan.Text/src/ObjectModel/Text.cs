/*
 * Abstract base of the leaf nodes. Parse turns a raw string into UnambiguousText and SeparatorText
 * leaves. Styles are refused at this level because they belong on the enclosing TextRun.
 */
using System;
using System.Collections.Generic;

namespace SyreVan.Text.ObjectModel
{
    /// <summary>The leaves of symbol text: words (UnambiguousText) and separators (SeparatorText).</summary>
    public abstract class Text : TextBase
    {
        public override TextBaseLevel TextBaseLevel
        {
            get { return TextBaseLevel.Text; }
        }

        /// <summary>Splits a string into words and one SeparatorText for each space or new line.</summary>
        public static IEnumerable<Text> Parse(string value)
        {
            var result = new List<Text>();
            value = value ?? string.Empty;
            var start = 0;
            // The loop runs one step past the end so the last word is flushed. "ab cd" gives "ab",
            // " ", "cd"; "a  b" gives "a", " ", " ", "b" with no empty words; null or "" gives an
            // empty list.
            for (var i = 0; i <= value.Length; i++)
            {
                if (i < value.Length && !SeparatorText.IsSeparator(value[i]))
                {
                    continue;
                }
                if (i > start)
                {
                    result.Add(new UnambiguousText(value.Substring(start, i - start)));
                }
                if (i < value.Length)
                {
                    result.Add(new SeparatorText(value[i]));
                }
                start = i + 1;
            }
            return result;
        }

        public override void SetTextStyle(TextStyle source, bool ignoreErrors)
        {
            // With ignoreErrors set the call does nothing, which lets TextBase.SetTextStyle
            // recurse over a whole tree without failing at the leaves.
            if (!ignoreErrors)
            {
                throw new InvalidOperationException("Text takes the style of its TextRun.");
            }
        }
    }
}
