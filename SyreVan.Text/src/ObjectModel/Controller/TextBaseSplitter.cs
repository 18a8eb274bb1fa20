/*
 * Splits tree nodes at character offsets and collects the nodes of one level that cover a
 * selection. SplitTextBase cuts a node in two, recursing into the child that straddles the cut,
 * and places the second half right after the first in the parent. GetSelectionTextBases uses it to
 * make the selection ends fall on node edges, then walks from the start node to the end node with
 * TreeHelper.GetNext.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Text.ObjectModel.Controller
{
    internal static class TextBaseSplitter
    {
        #region Methods

        /// <summary>
        /// Orders the two ends, finds the node at each end, climbs to textBaseLevel and optionally
        /// splits there, then lists the nodes from start to end. Example: a TextRun "abcdef" at
        /// positions 0 to 5 with selection 2 to 4 is split into "ab" and "cdef"; "cdef" is then
        /// split at 2, so only "cd" is returned. If either end node is not a T, the list is empty.
        /// </summary>
        internal static IEnumerable<T> GetSelectionTextBases<T>(TextBaseLevel textBaseLevel, bool splitAtEnds, Document document, int insertionPoint, int? selectionAnchor, GetInsertionPointRequest request = GetInsertionPointRequest.ItemAfter) where T : TextBase
        {
            var start = selectionAnchor.HasValue ? Math.Min(insertionPoint, selectionAnchor.Value) : insertionPoint;
            var end = selectionAnchor.HasValue ? Math.Max(insertionPoint, selectionAnchor.Value) : insertionPoint;

            var startItemOffset = 0;
            var endItemOffset = 0;

            var current = document.GetChildAtIndex(start, request, out startItemOffset);
            // Each climb adds the lengths of the preceding siblings, converting the offset into
            // the parent's coordinates.
            while (textBaseLevel > current.TextBaseLevel)
            {
                startItemOffset += current.Parent.Children.Take(current.Parent.Children.IndexOf(current)).Sum(c => c.Text.Length);
                current = current.Parent;
            }

            if (splitAtEnds && startItemOffset > 0 && startItemOffset < current.Text.Length)
            {
                current = TextBaseSplitter.SplitTextBase(current, startItemOffset);
                startItemOffset = 0;
            }

            TextBase end1;
            // When the selection ends inside the start node, that node is also the end node and no
            // second lookup is needed.
            if ((end - start) < (current.Text.Length - startItemOffset))
            {
                end1 = current;
                endItemOffset = startItemOffset + (end- start);
            }
            else
            {
                end1 = document.GetChildAtIndex(end, GetInsertionPointRequest.ItemBefore, out endItemOffset);
                while (textBaseLevel > end1.TextBaseLevel)
                {
                    endItemOffset += end1.Parent.Children.Take(end1.Parent.Children.IndexOf(end1)).Sum(c => c.Text.Length);
                    end1 = end1.Parent;
                }
            }

            // Only the first half is kept as the end; the returned second half lies outside the
            // selection.
            if (splitAtEnds && endItemOffset > 0 && endItemOffset < end1.Text.Length)
            {
                TextBaseSplitter.SplitTextBase(end1, endItemOffset);
                endItemOffset = end1.Text.Length; // we now end at the end of this split item.
            }

            var textBases = new List<T>();
            if (current is T && end1 is T)
            {
                while (current != null)
                {
                    textBases.Add((T)current);
                    if (current == end1)
                        break;
                    current = TreeHelper.GetNext<TextBase>(current, Direction.Forwards);
                }
            }

            return textBases;
        }

        /// <summary>
        /// Returns the new second half. Separators and other node types are not handled and throw
        /// NotImplementedException.
        /// </summary>
        public static TextBase SplitTextBase(TextBase item, int position)
        {
            if (item is UnambiguousText)
                return TextBaseSplitter.SplitUnambiguousText((UnambiguousText)item, position);

            if (item is TextRun)
                return TextBaseSplitter.SplitTextBase<TextRun>((TextRun)item, position);

            if (item is SymbolRun)
                return TextBaseSplitter.SplitTextBase<SymbolRun>((SymbolRun)item, position);

            if (item is Paragraph)
                return TextBaseSplitter.SplitTextBase<Paragraph>((Paragraph)item, position);

            throw new NotImplementedException();
        }

        /// <summary>
        /// Style and alignment are copied so that both halves keep their formatting. Whole children
        /// before the cut are skipped, the child the cut falls inside is split, and every child
        /// from the cut on moves to the new node. Example: children "ab" and "cd" split at 3 leave
        /// "ab" and "c" in item and move "d" to the new node. At position 0 all children move; at
        /// the full length none do.
        /// </summary>
        private static T SplitTextBase<T>(T item, int position) where T : TextBase, new()
        {
            if (position < 0 || position > item.Text.Length)
                throw new ArgumentOutOfRangeException();

            var other = new T();

            if (other is TextRun)
                other.SetTextStyle((item as TextRun).TextStyle, false);
            if (item is Paragraph)
                (other as Paragraph).TextAlignment = (item as Paragraph).TextAlignment;

            if (position < item.Text.Length)
                for (var i = 0; i < item.Children.Count(); i++)
                {
                    var child = item.Children[i];

                    if (position > 0)
                    {
                        if (position >= child.Text.Length)
                        {
                            position -= child.Text.Length;
                            continue;
                        }

                        child = TextBaseSplitter.SplitTextBase(child, position);
                        position = 0;
                    }
                    else if (position == 0)
                    {
                        item.Children.RemoveAt(i--);
                        other.Children.Add(child);
                    }
                }

            var parent = item.Parent;
            if (parent != null)
                parent.Children.Insert(parent.Children.IndexOf(item) + 1, other);
            return other;
        }

        /// <summary>
        /// Needs a parent: "hello" split at 2 keeps "he", and "llo" is inserted right after it.
        /// </summary>
        private static UnambiguousText SplitUnambiguousText(UnambiguousText item, int position)
        {
            if (position < 0 || position > item.Text.Length)
                throw new ArgumentOutOfRangeException();

            var other = new UnambiguousText(item.Text.Substring(position));

            item.SetText(item.Text.Substring(0, position));

            var parent = item.Parent;
            parent.Children.Insert(parent.Children.IndexOf(item) + 1, other);
            return other;
        }
        #endregion
    }
}
