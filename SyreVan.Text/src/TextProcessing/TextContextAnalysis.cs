/*
 * Splits a plain-text string around an insertion point into word and sentence boundaries. All of
 * them are computed once in the constructor by scanning outwards one character at a time. The
 * boundaries are half-open index pairs into the same string, and the properties slice the string
 * with them. The word end stops at the first non-alphanumeric character, and the sentence bounds
 * stop at sentence punctuation.
 */
using System;
using System.Linq;

namespace SyreVan.Text.TextProcessing
{
    public class TextContextAnalysis
    {
        protected readonly string _plainText;
        protected readonly int _insertionPoint;
        protected readonly int? _selectionAnchor;
        /// <summary>
        /// The boundaries keep the order sentenceStart &lt;= wordStart &lt;= insertionPoint &lt;=
        /// wordEnd &lt;= nextWordStart &lt;= sentenceEnd, and wordEnd &lt;=
        /// endOfTrailingPunctuation, as long as insertionPoint lies within the string.
        /// </summary>
        protected readonly int _wordStart;
        protected readonly int _wordEnd;
        protected readonly int _nextWordStart;
        protected readonly int _sentenceStart;
        protected readonly int _endOfTrailingPunctuation;
        protected readonly int _sentenceEnd;
        
        public int InsertionPoint { get { return _insertionPoint; } }
        public int? SelectionAnchor { get { return _selectionAnchor; } }
        public int Length { get { return _plainText.Length; } }

        public string TextToInsertionPoint { get { return _plainText.Substring(0, _insertionPoint); } }

        /// <summary>
        /// Trimmed, so the spaces between the previous words and the current word are not included.
        /// </summary>
        public string PreviousWords { get { return _plainText.Substring(_sentenceStart, _wordStart - _sentenceStart).Trim(); } }
        public string CurrentWord { get { return _plainText.Substring(_wordStart, _wordEnd - _wordStart); } }
        public string CurrentWordToInsertionPoint { get { return _plainText.Substring(_wordStart, _insertionPoint - _wordStart); } }
        public int CurrentWordInsertionPoint { get { return _insertionPoint - _wordStart; } }
        /// <summary>
        /// Runs from the start of the next word to the sentence end, so the closing sentence
        /// punctuation is excluded.
        /// </summary>
        public string FollowingWords { get { return _plainText.Substring(_nextWordStart, _sentenceEnd - _nextWordStart); } }

        public string TrailingPunctuation { get { return _plainText.Substring(_wordEnd, _endOfTrailingPunctuation - _wordEnd); } }

        public string CurrentSentence { get { return _plainText.Substring(_sentenceStart, _sentenceEnd - _sentenceStart); } }

        public int WordStartInsertionPoint { get { return _wordStart; } }
        public int WordEndInsertionPoint { get { return _wordEnd; } }
        public int SentenceStartInsertionPoint { get { return _sentenceStart; } }
        public int SentenceEndInsertionPoint { get { return _sentenceEnd; } }

        public string SelectedText
        {
            get
            {
                // Null when there is no selection. Otherwise it is the text between the anchor and
                // the insertion point, whichever comes first. For example, anchor 7 and insertion
                // point 3 give Substring(3, 4).
                return (_selectionAnchor == null || _selectionAnchor == _insertionPoint)
                    ? null
                    : _plainText.Substring(Math.Min(_selectionAnchor.Value, _insertionPoint), Math.Abs(_selectionAnchor.Value - _insertionPoint));
            }
        }

        public bool IsAtStartOfSentence { get { return IsAtStartOf(_sentenceStart); } }
        public bool IsAtStartOfWord { get { return IsAtStartOf(_wordStart); } }
        /// <summary>
        /// With no selection, returns true when the caret is at index 0 or just after a newline. It
        /// also returns true when the character before the caret is whitespace and everything from
        /// start up to the caret is whitespace. Any selection makes it false.
        /// </summary>
        private bool IsAtStartOf(int start)
        {
            if (_selectionAnchor != null && _selectionAnchor != _insertionPoint)
                return false;
            if (_insertionPoint == 0)
                return true;
            if (_plainText[_insertionPoint - 1] == '\n')
                return true;
            if (!char.IsWhiteSpace(_plainText[_insertionPoint - 1]))
                return false;
            return _plainText.Substring(start, _insertionPoint - start).Cast<char>().All(c => char.IsWhiteSpace(c));
        }

        public TextContextAnalysis(string plainText, int insertionPoint, bool allowPunctuationInCurrentWord, int? selectionAnchor)
        {
            // An anchor equal to the caret means there is no selection, so it is stored as null
            // and later checks deal with only one empty case.
            if (selectionAnchor != null && selectionAnchor == insertionPoint)
                selectionAnchor = null;

            _plainText = plainText;
            _insertionPoint = insertionPoint;
            _selectionAnchor = selectionAnchor;

            _wordStart = insertionPoint;
            while (_wordStart > 0)
            {
                // With allowPunctuationInCurrentWord, the word extends backwards over anything
                // except whitespace, so punctuation before the caret stays in the word. Otherwise
                // any non-alphanumeric character ends the backward scan.
                if (allowPunctuationInCurrentWord ? char.IsWhiteSpace(plainText[_wordStart - 1]) : !Characters.IsAlphanumeric(plainText[_wordStart - 1]))
                    break;
                _wordStart--;
            }
            _wordEnd = insertionPoint;
            // The forward scan always stops at a non-alphanumeric character, whatever the flag
            // says.
            while (_wordEnd < plainText.Length)
            {
                if (!Characters.IsAlphanumeric(plainText[_wordEnd]))
                    break;
                _wordEnd++;
            }
            _nextWordStart = _wordEnd;
            // Skips characters that IsSpace accepts, to find where the next word begins.
            while (_nextWordStart < plainText.Length && Characters.IsSpace(plainText[_nextWordStart]))
            {
                _nextWordStart++;
            }

            _sentenceStart = _wordStart;
            // Scans back from the word start to just after the nearest sentence punctuation, or to
            // 0 if there is none.
            while (_sentenceStart > 0)
            {
                if (Characters.IsSentencePunctuation(plainText[_sentenceStart - 1]))
                    break;
                _sentenceStart--;
            }
            _endOfTrailingPunctuation = _wordEnd;
            while (_endOfTrailingPunctuation < plainText.Length)
            {
                if (!Characters.IsSentencePunctuation(plainText[_endOfTrailingPunctuation]))
                    break;
                _endOfTrailingPunctuation++;
            }
            _sentenceEnd = _nextWordStart;
            // Scans forward from the next word start to the first sentence punctuation, which is
            // excluded. If there is none, the sentence ends at the string length.
            while (_sentenceEnd < plainText.Length)
            {
                if (Characters.IsSentencePunctuation(plainText[_sentenceEnd]))
                    break;
                _sentenceEnd++;
            }
        }
    }
}
