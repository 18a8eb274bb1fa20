/*
 * Finds the next or previous break position in a plain string for a chosen unit: word, sentence,
 * paragraph or document end. GetNextBreak scans one index at a time away from the start position,
 * and IsBreak sends each index to the test for the chosen unit. Every unit test first treats
 * positions 0 and text.Length as breaks, so a scan always ends at a position between 0 and
 * text.Length. The class keeps no state, so calls can come in any order.
 */
using System;
namespace SyreVan.Text.ObjectModel.Controller
{
    public static class BreakFinder
    {
        /// <summary>
        /// The position must lie from 0 to text.Length inclusive. The start position itself is
        /// never returned unless nothing else is found. Forward returns the first break strictly
        /// after position, or text.Length if there is none. Every other Direction value is treated
        /// as backward.
        /// </summary>
        public static int GetNextBreak(this string text, int position, Direction direction, MoveInsertionPointUnit breakType)
        {
            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            if (position < 0 || position > text.Length)
            {
                throw new ArgumentOutOfRangeException("position");
            }
            switch (direction)
            {
                case Direction.Forward:
                    // Example: for "ab\ncd" with Paragraph from 0, if Characters.IsNewline accepts
                    // '\n', indexes 1 and 2 fail and 3 passes, because text[2] is the newline, so
                    // the result is 3.
                    for (var i = position + 1; i < text.Length; i++)
                    {
                        if (IsBreak(text, i, breakType))
                        {
                            return i;
                        }
                    }
                    return text.Length;
                default:
                    // The loop stops at 1 and never tests 0. Index 0 is a document break for every
                    // unit, so falling through to return 0 gives the same result.
                    for (var i = position - 1; i > 0; i--)
                    {
                        if (IsBreak(text, i, breakType))
                        {
                            return i;
                        }
                    }
                    return 0;
            }
        }

        private static bool IsBreak(string text, int insertionPoint, MoveInsertionPointUnit unit)
        {
            switch (unit)
            {
                case MoveInsertionPointUnit.Word:
                    return IsWordBreak(text, insertionPoint);
                case MoveInsertionPointUnit.Sentence:
                    return IsSentenceBreak(text, insertionPoint);
                case MoveInsertionPointUnit.Paragraph:
                    return IsParagraphBreak(text, insertionPoint);
                case MoveInsertionPointUnit.DocumentEnd:
                    return IsDocumentBreak(text, insertionPoint);
                // Units without a test here throw when a scan reaches its first candidate index.
                default:
                    throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Once the document-break check passes, insertionPoint lies from 1 to Length-1, so both
        /// neighbouring reads below stay in range.
        /// </summary>
        private static bool IsWordBreak(string text, int insertionPoint)
        {
            if (IsDocumentBreak(text, insertionPoint))
            {
                return true;
            }

            char previousCharacter = text[insertionPoint - 1];
            char characterAtInsertionPoint = text[insertionPoint];

            // After punctuation, a break comes only before a character that is neither punctuation
            // nor space. After a space, it comes before any non-space. After an alphanumeric
            // character, it comes only before a newline. Any other preceding character throws.
            if (Characters.IsPunctuation(previousCharacter))
            {
                return ((Characters.IsPunctuation(characterAtInsertionPoint) == false) 
                    && (Characters.IsSpace(characterAtInsertionPoint) == false));
            }
            if (Characters.IsSpace(previousCharacter))
            {
                return (Characters.IsSpace(characterAtInsertionPoint) == false);
            }
            if (Characters.IsAlphanumeric(previousCharacter))
            {
                return Characters.IsNewline(characterAtInsertionPoint);
            }
            throw new System.NotImplementedException("The character does not fit in any defined category.");
        }

        private static bool IsSentenceBreak(string text, int insertionPoint)
        {
            if (IsDocumentBreak(text, insertionPoint))
            {
                return true;
            }
            // Trailing spaces are skipped backward so that the break lands on the first character
            // after them. Example: in "Hi.  Yo" at index 5 ('Y'), p walks 4, 3, 2 and reaches '.'.
            // At index 4 the current character is a space, so that index is not a break.
            var p = insertionPoint - 1;
            // possibility of spaces at the end of a sentence.
            while (p > 0 && Characters.IsSpace(text[p]))
            {
                p--;
            }
            var previousCharacter = text[p];
            var characterAtInsertionPoint = text[insertionPoint];
            return Characters.IsSentencePunctuation(previousCharacter)
                && Characters.IsSentencePunctuation(characterAtInsertionPoint) == false
                && Characters.IsSpace(characterAtInsertionPoint) == false;
        }

        private static bool IsParagraphBreak(string text, int insertionPoint)
        {
            if (IsDocumentBreak(text, insertionPoint))
            {
                return true;
            }

            // A paragraph break is the position right after a newline character.
            char c = text[insertionPoint - 1];
            return Characters.IsNewline(c);
        }

        private static bool IsDocumentBreak(string text, int insertionPoint)
        {
            return insertionPoint == 0 || insertionPoint == text.Length;
        }
    }
}
