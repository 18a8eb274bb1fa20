/*
 * Extension methods that edit, split and search trees of TextBase nodes. Trim and Substring work
 * on clones or in place through the Children collections and DocumentController.
 * SplitIntoSentences finds sentence ranges in the flat Text string and then cuts each range out
 * with Substring. GetSymbolRuns flattens a run, paragraph or document into symbol runs for
 * GetBestSymbol. GetChildAtIndex maps a position in the whole text to the leaf that holds it and
 * to the offset inside that leaf, recursing level by level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Text.TextProcessing.Predictor;
using SyreVan.Symbols;
using SyreVan.Text.ObjectModel.Controller;

namespace SyreVan.Text.ObjectModel
{
    public static class TextBaseExtensions
    {
        /// <summary>
        /// Drops whole leading children whose text is null, empty or whitespace, then recurses into
        /// the first remaining child. The recursion stops at a node with no children. TrimEnd does
        /// the same from the end.
        /// </summary>
        public static void TrimStart(this TextBase textBase)
        {
            while (textBase.Children.Any() && string.IsNullOrWhiteSpace(textBase.Children.First().Text)) {
                textBase.Children.RemoveAt(0);
            }
            if (textBase.Children.Any()) {
                textBase.Children.First().TrimStart();
            }
        }
        public static void TrimEnd(this TextBase textBase)
        {
            while (textBase.Children.Any() && string.IsNullOrWhiteSpace(textBase.Children.Last().Text)) {
                textBase.Children.RemoveAt(textBase.Children.Count - 1);
            }
            if (textBase.Children.Any()) {
                textBase.Children.Last().TrimEnd();
            }
        }
        public static void Trim(this TextBase textBase)
        {
            textBase.TrimStart();
            textBase.TrimEnd();
        }
        public static TextBase Substring(this TextBase textBase, int startIndex, int length)
        {
            // The length is read before the first delete because the clone's Text shrinks
            // afterwards. Example: length 10, startIndex 3, length 4. Deleting 3 characters at 0
            // leaves 7; deleting 10-3-4=3 characters at 4 leaves the 4 wanted characters. The
            // original is left unchanged.
            var originalLength = textBase.Text.Length;
            var result = textBase.Clone();
            DocumentController.Delete(result, 0, startIndex);
            DocumentController.Delete(result, length, originalLength - startIndex - length);
            return DocumentController.ExtractSignificantChild(result);
        }
        public static TextBase Substring(this TextBase textBase, int startIndex)
        {
            return textBase.Substring(startIndex, textBase.Text.Length - startIndex);
        }
        public static IEnumerable<TextBase> SplitIntoSentences(this TextBase text)
        {
            var strings = text.Text.Sentences().ToList();
            var textSentences = new List<TextBase>();
            foreach (var s in strings) {
                var sentence = text.Substring(s.Item1, s.Item2);
                // Sentences made only of sentence punctuation and whitespace, such as a stray
                // "?!", are dropped.
                if (sentence.Text.Trim().Cast<char>().Any(x => !x.IsSentencePunctuation())) {
                    textSentences.Add(sentence);
                }
            }
            return textSentences;
        }
        /// <summary>
        /// Yields (start, length) pairs into the flat string. Only the last mark in a run of
        /// sentence punctuation ends a sentence, and spaces right after a sentence end move its
        /// start forward. Example: "Hi. Yo!" yields (0,3); the space moves the start to 4; then
        /// (4,3). "Hi. Yo" ends with (4,2) from the tail check below. An empty string yields
        /// nothing.
        /// </summary>
        static private IEnumerable<Tuple<int, int>> Sentences(this string str)
        {
            int currentSentenceStart = 0;
            for (int i = 0; i < str.Length; i++) {
                if (str[i].IsSentencePunctuation()) {
                    if (i == str.Length - 1 || !str[i + 1].IsSentencePunctuation()) {
                        yield return new Tuple<int, int>(currentSentenceStart, i - currentSentenceStart + 1);
                        currentSentenceStart = i + 1;
                    }
                } else if (currentSentenceStart == i && str[i].IsSpace()) {
                    currentSentenceStart = i + 1;
                }
            }
            if (str.Length > 0 && !str[str.Length - 1].IsSentencePunctuation()) {
                yield return new Tuple<int, int>(currentSentenceStart, str.Length - currentSentenceStart);
            }
        }
        public static IEnumerable<SymbolRun> GetSymbolRuns(this TextBase text)
        {
            // A run returns itself. A paragraph returns its children, and a document returns its
            // paragraphs' children. Each child is cast lazily, so a child that is not a SymbolRun
            // throws only when reached. Any other node gives an empty sequence.
            SymbolRun sr = text as SymbolRun;
            if (sr != null) {
                return new[] { sr };
            }
            Paragraph p = text as Paragraph;
            if (p != null) {
                return p.Children.Cast<SymbolRun>();
            }
            Document d = text as Document;
            if (d != null) {
                return d.Children.SelectMany(p => p.Children).Cast<SymbolRun>();
            }
            return new SymbolRun[0];
        }
        public static ISymbol GetBestSymbol(this TextBase text, IPredictor predictor)
        {
            return GetBestSymbol(text.GetSymbolRuns(), predictor);
        }
        static private ISymbol GetBestSymbol(IEnumerable<SymbolRun> symbolRuns, IPredictor predictor)
        {
            if (symbolRuns == null) {
                return null;
            }
            // filter out any runs that don't have a symbol or don't have text
            symbolRuns = symbolRuns
                .Where(s => s.Symbol != null && !string.IsNullOrWhiteSpace(s.Text))
                .ToList();
            if (!symbolRuns.Any()) {
                return null;
            }
            if (predictor == null) {
                return symbolRuns.First().Symbol;
            }
            // The key is the run's text with the characters in Characters.Punctuation removed.
            // Runs whose keys come out the same share one group, and the first symbol of that
            // group is the one returned.
            ILookup<string, ISymbol> words = symbolRuns.ToLookup(s => new string(s.Text.Where(c => Characters.Punctuation.Contains(c) == false).ToArray()), s => s.Symbol);
            if (!words.Any()) {
                return null;
            }
            var probabilities = predictor.GetWordProbabilities(words.Select(w => w.Key), null).ToList();
            // Probabilities are sorted ascending and the first is taken, so the word with the
            // smallest probability wins, and its Text must match a lookup key.
            var minimumProbability = probabilities.OrderBy(p => p.Probability).First();
            return words[minimumProbability.Text].First();
        }
        public static TextBase ReplaceText(this TextBase text, string newText)
        {
            var result = text.Clone();
            // Every UnambiguousText leaf in the clone gets the whole newText. SetText's checks
            // apply, so text containing a newline or with a leading or trailing space throws.
            foreach (var child in result.GetChildren<UnambiguousText>()) {
                child.SetText(newText);
            }
            return result;
        }
        public static T GetAncestor<T>(this TextBase item) where T : TextBase
        {
            // The item itself counts, so a node that is already a T is returned as is. If no
            // ancestor is a T, the result is null.
            while (item != null && (item is T) == false) {
                item = item.Parent;
            }
            return (T)item;
        }
        public static IEnumerable<T> GetChildren<T>(this TextBase item) where T : TextBase
        {
            // A matching node is returned without searching below it, so nested matches inside a T
            // are not listed.
            if (item is T) {
                return new[] { (T)item };
            }
            return item.Children.SelectMany(c => c.GetChildren<T>());
        }
        public static TextBase GetChildAtIndex(this TextBase textBase, int position, GetInsertionPointRequest request)
        {
            int offset;
            return textBase.GetChildAtIndex(position, request, out offset);
        }
        /// <summary>
        /// Recurses the object model to determine which child of the current text base represents
        /// the containing child at the specified position, and what the offset of that position
        /// is from the beginning of that child.  Child text bases will be found recursively until the
        /// smallest text base, the UnambiguousText object, is found.
        /// </summary>
        /// <param name="textBase">Top-level TextBase object.</param>
        /// <param name="position">Position in the whole document to search for.</param>
        /// <param name="request">Specifies the behavior of the request if the desired position is on a boundary between text objects.</param>
        /// <param name="offset">The position within the child at which the specified position occurs.</param>
        public static TextBase GetChildAtIndex(this TextBase textBase, int position, GetInsertionPointRequest request, out int offset)
        {
            if (textBase == null) {
                throw new ArgumentNullException("textBase");
            }
            var l = textBase.Text.Length;
            if (position < 0 || position > l) {
                throw new ArgumentOutOfRangeException("position");
            }
            var childCollection = textBase.Children;
            var count = childCollection.Count;
            // A leaf is the end of the recursion, so the position becomes the offset inside it.
            if (count == 0) {
                offset = position;
                return textBase;
            }
            TextBase child = null;
            int childBegin = 0;
            offset = 0;
            for (var i = 0; i < count; i++) {

                child = childCollection[i];
                var childLength = child.Text.Length;
                offset = position - childBegin;

                // The last child is taken even when it is empty or the position lies at its end.
                if (i == count - 1) {
                    // at the last child, return regardless
                    break;
                }

                // An empty child before the last is skipped, and the null makes sure it is never
                // returned.
                if (childLength == 0) {
                    child = null;
                    continue;
                }

                // The position is inside this child, at its start, or this child reaches the end
                // of the whole text, so later children can only be empty.
                if (childBegin + childLength == l || offset == 0 || (offset > 0 && offset < childLength)) {
                    // end of found, or on the edge of a child.  fairly straightforward 
                    break;
                }
                // The position is exactly at the boundary with the next child. For example, with
                // lengths [3,4] and position 3, ItemAfter clears child and moves on, so the result
                // is the second child at offset 0. ItemBefore keeps the first child at offset 3
                // unless that child must be last at its level and the next child is not required
                // to be first. Any other request keeps the first child.
                if (offset == childLength) {
                    switch (request) {
                        case GetInsertionPointRequest.ItemBefore:
                            if (child.MustBeAtPosition(child.TextBaseLevel, TextBasePosition.Last)
                                && !childCollection[i + 1].MustBeAtPosition(child.TextBaseLevel, TextBasePosition.First)) {
                                child = null;
                            }
                            break;
                        case GetInsertionPointRequest.ItemAfter:
                            child = null;
                            break;
                    }
                    if (child != null) {
                        break;
                    }
                }
                childBegin += childLength;
            }
            if (child == null) {
                throw new InvalidOperationException("Method failed to find a valid child.");
            }
            // The offset found at this level becomes the position searched one level down.
            return child.GetChildAtIndex(offset, request, out offset);
        }
    }
}
