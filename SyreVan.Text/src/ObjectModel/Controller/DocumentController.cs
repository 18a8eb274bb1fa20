/*
 * Edits a tree in which text and separators sit in TextRuns, TextRuns in SymbolRuns, SymbolRuns in
 * Paragraphs and Paragraphs in a Document; WrapChildTextBase builds this nesting. Insert and
 * InsertRange detach each item with ExtractSignificantChild, place it with InsertInternal, which
 * splits nodes through TextBaseSplitter and climbs until the item fits, and then call
 * MergeChildren to join neighbours and drop empty nodes. Delete removes or trims leaf items before
 * the same merge. CreateDocument and CreateTextBase build trees from parsed strings and can tag a
 * SymbolRun with a symbol.
 */
using SyreVan.Symbols;
using SyreVan.Text.Symbols;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Text.ObjectModel.Controller
{
    public static class DocumentController
    {
        #region Fields

        /// <summary>
        /// Cap in characters: Insert refuses an item that would pass it, and InsertRange stops at
        /// the first item that would.
        /// </summary>
        public const int MaxDocumentLength = 10000;

        #endregion

        #region Methods

        /// <summary>
        /// Inserts the items in order, placing each one right after the previous one (passed as
        /// sibling) instead of looking the position up again, and returns how many characters went
        /// in. Example: with a 9990-character document and items of 5 and 8 characters, the first
        /// goes in (9995), the second would reach 10003, so the loop stops and 5 is returned.
        /// </summary>
        internal static int InsertRange(Document document, int position, IEnumerable<TextBase> itemsToInsert, TextStyle textStyle, TextAlignment alignment)
        {
            var length = 0;
            var docLength = document.Text.Length;
            TextBase sibling = null;
            foreach (var itemToInsert in itemsToInsert)
            {
                if (itemToInsert is Document || itemToInsert is Fragment)
                    throw new ArgumentException("itemsToInsert may not contain Documents or Fragments.");

                var significantChild = ExtractSignificantChild(itemToInsert);
                var childLength = significantChild.Text.Length;
                if (docLength + length + childLength > MaxDocumentLength)
                    break;

                InsertInternal(document, position + length, sibling, significantChild, textStyle, alignment);
                sibling = significantChild;

                length += childLength;
            }
            MergeChildren(document);
            return length;
        }



        public static int Insert(Document document, int position, TextBase itemToInsert, TextStyle textStyle = null, TextAlignment alignment = TextAlignment.Left)
        {
            if (itemToInsert is Fragment || itemToInsert is Document)
                return InsertRange(document, position, itemToInsert.Children.ToList(), textStyle, alignment);

            var length = itemToInsert.Text.Length;
            // Unlike InsertRange, this is all or nothing: an item that does not fit leaves the
            // document unchanged, and 0 is returned.
            if (document.Text.Length + length > MaxDocumentLength)
                return 0;

            InsertInternal(document, position, null, itemToInsert, textStyle, alignment);
            MergeChildren(document);
            return length;
        }

        /// <summary>
        /// Climbs from the node at position until the item may become a child of the insertion
        /// point, splitting any node the position falls strictly inside. It then wraps the item to
        /// fit and inserts it at insertAt. When insertionPoint is given, the item goes right after
        /// it.
        /// </summary>
        private static void InsertInternal(Document document, int position, TextBase insertionPoint, TextBase itemToInsert, TextStyle textStyle, TextAlignment alignment)
        {
            int itemOffset;
            if (insertionPoint==null)
                insertionPoint = document.GetChildAtIndex(position, GetInsertionPointRequest.Nonseparator, out itemOffset);
            else
                itemOffset = insertionPoint.Text.Length;
            var insertAt = 0;

            // Keeps climbing while any of these hold: the item must come first at this level; the
            // insertion point must stay first (or last once insertAt is past 0); the insertion
            // point's level is not greater than the item's; or a separator is being put into a
            // TextRun whose style differs from textStyle.
            while ((itemToInsert.MustBeAtPosition(insertionPoint.TextBaseLevel, TextBasePosition.First) || insertionPoint.MustBeAtPosition(insertionPoint.TextBaseLevel, insertAt == 0 ? TextBasePosition.First : TextBasePosition.Last) || insertionPoint.TextBaseLevel <= itemToInsert.TextBaseLevel
                || (textStyle != null && itemToInsert.TextBaseLevel == TextBaseLevel.Separator && insertionPoint.TextBaseLevel == TextBaseLevel.TextRun && textStyle != ((TextRun)insertionPoint).TextStyle)
                ))
            {
                // With no style given, the first TextRun passed on the way up supplies it, so
                // inserted text takes the style of the run it lands in.
                if (insertionPoint.TextBaseLevel == TextBaseLevel.TextRun && textStyle == null)
                    textStyle = ((TextRun)insertionPoint).TextStyle;

                // Example: a node holding "hello" with offset 2 is split into "he", and "llo" is
                // returned. The next step finds "llo" in the parent and inserts before it, which
                // puts the item between the halves.
                if (itemOffset > 0 && itemOffset < insertionPoint.Text.Length)
                {
                    insertionPoint = TextBaseSplitter.SplitTextBase(insertionPoint, itemOffset);
                    itemOffset = 0; // new item is a TextBase and no longer a child
                }

                var newParent = insertionPoint.Parent;
                insertAt = newParent.Children.IndexOf(insertionPoint);
                if (itemOffset > 0)
                    insertAt++;

                insertionPoint = newParent;
                // Converts the offset to the parent's coordinates: the summed length of the
                // children before insertAt, or the parent's whole text when insertAt is past its
                // last child.
                itemOffset = insertionPoint.Children.Count == insertAt ? insertionPoint.Text.Length : insertionPoint.Children.Take(insertAt).Select(c => c.Text.Length).Sum();
            }

            var itemToInsertWrapped = WrapChildTextBase(insertionPoint, itemToInsert);
            if (itemToInsert.TextBaseLevel < TextBaseLevel.TextRun && textStyle != null)
                itemToInsertWrapped.SetTextStyle(textStyle, true);
            if (itemToInsert.TextBaseLevel < TextBaseLevel.Paragraph)
                itemToInsertWrapped.SetParagraphAlignment(alignment, true);
            insertionPoint.Children.Insert(insertAt, itemToInsertWrapped);
        }

        /// <summary>
        /// Returns every item it touched: nodes removed whole, and UnambiguousText nodes that were
        /// only shortened and stay in the tree. A length below 1 returns an empty result before any
        /// other check. A position outside the text throws, and a length past the end is cut, e.g.
        /// position 8 and length 5 in 10 characters deletes 2.
        /// </summary>
        public static IEnumerable<TextBase> Delete(TextBase document, int position, int length)
        {
            if (length < 1)
                return Enumerable.Empty<TextBase>();

            if (document == null)
                throw new ArgumentNullException();

			if (position < 0 || position >= document.Text.Length)
                throw new ArgumentOutOfRangeException("position");

            if (position + length > document.Text.Length)
                length = document.Text.Length - position;

            var deleted = new List<TextBase>();
            while (length > 0)
            {
                int itemOffset;
                TextBase line = document.GetChildAtIndex(position, GetInsertionPointRequest.ItemAfter, out itemOffset);

                // At the very end of the found item, the deletion really starts in the next
                // non-empty item, so it moves there with offset 0.
                if (line.Text.Length == itemOffset)
                {
                    line = document.GetNextCharacter(line, Direction.Forwards);
                    itemOffset = 0;
                }

                deleted.Add(line);
                // An item that starts at the deletion point and is no longer than what remains is
                // removed whole. A SymbolRun left with no text loses its Symbol.
                if (itemOffset == 0 && line.Text.Length <= length)
                {
                    var parent = line.Parent;
                    var symbolRun = line.GetAncestor<SymbolRun>();

                    parent.Children.Remove(line);

                    length -= line.Text.Length;

                    if (symbolRun != null && symbolRun.Text.Length == 0)
                        symbolRun.Symbol = null;

                    continue;
                }

                if (!(line is UnambiguousText))
                    throw new NotImplementedException();

                var text = ((UnambiguousText)line).Text;

                // Example: with "hello", offset 1 and 2 characters left to delete, deletingCount
                // is 2 and the text becomes "h" + "lo" = "hlo".
                var deletingCount = Math.Min(text.Length - itemOffset, length);
                var newText = text.Substring(0, itemOffset) + text.Substring(itemOffset + deletingCount);

                // don't leave trailing spaces
                while (newText.EndsWith(" "))
                {
                    // Each trailing space is moved into its own SeparatorText right after the
                    // item, so "ab  " becomes "ab" followed by two separators. The total text
                    // length does not change, so only deletingCount is subtracted.
                    line.Parent.Children.Insert(
                        line.Parent.Children.IndexOf(line) + 1,
                        new SeparatorText(' '));
                    newText = newText.Substring(0, newText.Length - 1);
                }
                ((UnambiguousText)line).SetText(newText);

                length -= deletingCount;
            }
            MergeChildren(document);

            return deleted;
        }

        /// <summary>
        /// Wraps child in just enough containers to sit directly under parent. Example: text under
        /// a SymbolRun gets only a TextRun, while under a Document it gets a TextRun, a SymbolRun
        /// and a Paragraph. Any other pairing, such as a Paragraph under a TextRun, throws
        /// NotImplementedException.
        /// </summary>
        private static TextBase WrapChildTextBase(TextBase parent, TextBase child)
        {
            if (child.TextBaseLevel == TextBaseLevel.UnambiguousText || child.TextBaseLevel == TextBaseLevel.Separator)
            {
                if (parent.TextBaseLevel == TextBaseLevel.TextRun)
                    return child;

                child = new TextRun { Children = { child } };
            }

            if (child.TextBaseLevel == TextBaseLevel.TextRun)
            {
                if (parent.TextBaseLevel == TextBaseLevel.SymbolRun)
                    return child;

                child = new SymbolRun { Children = { child } };
            }

            if (child.TextBaseLevel == TextBaseLevel.SymbolRun)
            {
                if (parent.TextBaseLevel == TextBaseLevel.Paragraph)
                    return child;

                child = new Paragraph { Children = { child } };
            }

            if (child.TextBaseLevel == TextBaseLevel.Paragraph && parent.TextBaseLevel == TextBaseLevel.Document)
                return child;

            throw new NotImplementedException();
        }

        /// <summary>
        /// Joins mergeable neighbours, recurses into each child and removes children that have
        /// neither text nor children. For an empty Document, only becomes true: nothing is removed
        /// along the first-child path, and any level missing there is recreated, down to an empty
        /// UnambiguousText.
        /// </summary>
        public static void MergeChildren(TextBase textBase, bool only = false)
        {
            only = only || textBase is Document && textBase.Text.Length == 0;

            for (var i=0; i < textBase.Children.Count - 1; i++)
            {
                var textBase1 = textBase.Children[i];
                var textBase2 = textBase.Children[i + 1];

                if (textBase1.CanMergeWith(textBase2))
                {
                    MergeChildren(textBase, textBase1, textBase2);
                    // Steps back so the merged node is compared with its new right-hand neighbour;
                    // this way three mergeable runs collapse into one.
                    i--;
                }
            }

            for (var i=0; i < textBase.Children.Count; i++)
            {
                var child = textBase.Children[i];
                MergeChildren(child, only && i == 0);

                if (child.Children.Count == 0 && child.Text.Length == 0 && !only)
                    textBase.Children.RemoveAt(i--);
            }

            if (textBase is Document && textBase.Children.Count == 0 && only)
            {
                var paragraph = new Paragraph();
                textBase.Children.Add(paragraph);
                textBase = paragraph;
            }

            if (textBase is Paragraph && textBase.Children.Count == 0 && only)
            {
                var symbolRun = new SymbolRun();
                textBase.Children.Add(symbolRun);
                textBase = symbolRun;
            }

            if (textBase is SymbolRun && textBase.Children.Count == 0 && only)
            {
                var textRun = new TextRun();
                textBase.Children.Add(textRun);
                textBase = textRun;
            }

            if (textBase is TextRun && textBase.Children.Count == 0 && only)
            {
                var unambiguousText = new UnambiguousText(string.Empty);
                textBase.Children.Add(unambiguousText);
                textBase = unambiguousText;
            }
        }

        /// <summary>
        /// Merges sibling into child. If either is empty, that one is simply removed. Two
        /// UnambiguousText nodes have their text joined; otherwise sibling's children move, in
        /// order, to the end of child's.
        /// </summary>
        internal static void MergeChildren(TextBase parent, TextBase child, TextBase sibling)
        {
            if (sibling.Text.Length == 0)
            {
                parent.Children.Remove(sibling);
                return;
            }
            if (child.Text.Length == 0)
            {
                parent.Children.Remove(child);
                return;
            }

            parent.Children.Remove(sibling);

            // We do not need the scenario where both the child and sibling are empty as we catch this scenario in the IF statements above.
            if (child is UnambiguousText)
            {
                var unambiguousChild = (UnambiguousText)child;
                unambiguousChild.SetText(unambiguousChild.Text + ((UnambiguousText)sibling).Text);
                return;
            }

            while (sibling.Children.Any())
            {
                var grandSibling = sibling.Children[0];
                sibling.Children.RemoveAt(0);
                child.Children.Add(grandSibling);
            }
        }

        

        /// <summary>
        /// Merges each run from the first to the last run with non-blank text into the first,
        /// leaving blank runs at either end in place; it returns null if every run is blank.
        /// Example: runs " ", "a", " ", "b", " " give one run "a b" plus the two outer blanks.
        /// Indexing runs stays valid because MergeChildren removes from the parent's Children, not
        /// from this list.
        /// </summary>
        internal static SymbolRun MergeSymbolRuns(List<SymbolRun> runs)
        {
            var mergedRun = runs.FirstOrDefault(r => !string.IsNullOrWhiteSpace(r.Text));
            if (mergedRun!=null)
            {
                var lastRun = runs.LastOrDefault(r => !string.IsNullOrWhiteSpace(r.Text));

                var finalIndex = runs.IndexOf(lastRun);
                for (int l = runs.IndexOf(mergedRun) + 1; l <= finalIndex; l++)
                {
                    MergeChildren(mergedRun.Parent, mergedRun, runs[l]);
                }
            }

            return mergedRun;
        }

        /// <summary>
        /// Descends through single-child nodes, stopping at a TextRun or at a SymbolRun that
        /// carries a Symbol, then detaches the node it reached from its parent. Example: a Document
        /// holding one Paragraph, one symbol-less SymbolRun and one TextRun yields that TextRun.
        /// </summary>
        public static TextBase ExtractSignificantChild(TextBase textBase)
        {
            while (textBase.Children.Count == 1 && !(textBase is TextRun || textBase is SymbolRun && ((SymbolRun)textBase).Symbol != null))
                textBase = textBase.Children.Single();

            if (textBase.Parent != null)
                textBase.Parent.Children.Remove(textBase);
            return textBase;
        }

        public static Document CreateDocument(string text)
        {
            var document = new Document();
            InsertRange(document, 0, Text.Parse(text), null, TextAlignment.Left);
            return document;
        }

        public static TextBase CreateTextBase(string text)
        {
            return ExtractSignificantChild(CreateDocument(text));
        }

        /// <summary>
        /// A SymbolRun or Paragraph has its SymbolRuns merged and the result tagged; nothing is
        /// tagged if all of them are blank. A Document has its first child rebuilt from that
        /// child's plain text through this method. Anything else is wrapped in a new SymbolRun.
        /// </summary>
        public static TextBase CreateTextBase(this string text, ISymbol symbol)
        {
            var output = CreateTextBase(text);

            if (symbol == null)
                return output;

            SymbolRun sr = null;
            switch (output.TextBaseLevel)
            {
                case TextBaseLevel.SymbolRun:
                case TextBaseLevel.Paragraph:
                    sr = MergeSymbolRuns(output.GetChildren<SymbolRun>().ToList());
                    break;

                case TextBaseLevel.Document:
                    if (output.Children.Count == 0)
                        break;
                    var firstText = output.Children[0].Text;
                    output.Children.RemoveAt(0);
                    output.Children.Insert(0, WrapChildTextBase(output, CreateTextBase(firstText, symbol)));
                    break;

                default:
                    sr = new SymbolRun();
                    sr.Children.Add(WrapChildTextBase(sr, output));
                    output = sr;
                    break;
            }

            if (sr != null)
            {
                sr.Symbol = symbol;
            }

            return output;
        }

        #endregion
    }
}
