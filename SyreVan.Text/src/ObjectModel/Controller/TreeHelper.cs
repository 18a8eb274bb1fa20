/*
 * Navigates the text tree by character offsets. GetPosition turns a node into its offset, and
 * GetNextCharacter and GetNext move to neighbouring nodes. SkipOver and SkipUntil build on these:
 * they convert a document position to a node and offset, scan characters across node boundaries in
 * either direction, and convert the stopping point back to a document position.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Text.ObjectModel.Controller
{
    public static class TreeHelper
    {
        #region Methods

		/// <summary>
		/// Character offset of item inside parent, found recursively, or -1 if item is not below
		/// parent. Example: with children of lengths 3 and 4, and item at offset 2 inside the
		/// second child, the result is 3 + 2 = 5.
		/// </summary>
		public static int GetPosition(this TextBase parent, TextBase item)
		{
			// Checks if the item is a direct child of the parent (non-recursive)
			if (parent.Children.Contains(item))
			{
				var position = parent.Children.IndexOf(item);
				if (position == 0)
					return 0;
				return parent.Children.Take(position).Select(c => c.Text.Length).Aggregate((totalLength, itemLength) => totalLength += itemLength);
			}

			foreach (var child in parent.Children)
			{
				var position = child.GetPosition(item);
				if (position >= 0)
				{
					var parentPosition = parent.Children.IndexOf(child);
					if (parentPosition > 0)
						position += parent.Children.Take(parentPosition).Select(c => c.Text.Length).Aggregate((totalLength, itemLength) => totalLength += itemLength);
					return position;
				}
			}

			return -1;
		}

		/// <summary>
		/// Finds the nearest non-empty node in the given direction: the first non-empty sibling,
		/// followed down through first (forwards) or last (backwards) non-empty children to a leaf.
		/// When there is no such sibling, it retries from the parent, and it returns null once it
		/// reaches a node with no parent.
		/// </summary>
		internal static TextBase GetNextCharacter(this TextBase document, TextBase item, Direction direction)
        {
            if (document == null)
                throw new ArgumentNullException("document");

            if (item == null)
                throw new ArgumentNullException("child");

            if (item.Parent == null)
            {
                return null;
            }

            var nextItem = GetSiblings(item, direction).FirstOrDefault(t => t.Text.Length > 0);
            if (nextItem == null)
            {
                return document.GetNextCharacter(item.Parent, direction);
            }
            TextBase nextLastChild = nextItem;
            while (nextLastChild != null)
            {
                nextItem = nextLastChild;
                nextLastChild = direction == Direction.Forwards ?
                                nextItem.Children.FirstOrDefault(t => t.Text.Length > 0) :
                                nextItem.Children.LastOrDefault(t => t.Text.Length > 0);
            }
            return nextItem;

        }

        /// <summary>
        /// Forward siblings come in tree order and backward siblings nearest-first, because of
        /// Reverse. Item must have a parent.
        /// </summary>
        public static IEnumerable<TextBase> GetSiblings(this TextBase item, Direction direction)
        {
            return direction == Direction.Forwards ?
                item.Parent.Children.Skip(item.Parent.Children.IndexOf(item) + 1) :
                item.Parent.Children.Take(item.Parent.Children.IndexOf(item)).Reverse();
        }

        /// <summary>
        /// Returns the adjacent sibling if there is one. Otherwise it steps to the parent's
        /// neighbour, skipping neighbours with no children, and returns that neighbour's first or
        /// last child. Example: past the last TextRun of a SymbolRun, it returns the first TextRun
        /// of the next non-empty SymbolRun.
        /// </summary>
        public static T GetNext<T>(T item, Direction direction) where T : TextBase
        {
            var parent = item.Parent;
            if (parent == null)
                return null;

            if (direction == Direction.Forwards)
            {
                if (parent.Children.Last() != item)
                    return (T)parent.Children[parent.Children.IndexOf(item) + 1];
            }
            else
            {
                if (parent.Children.First() != item)
                    return (T)parent.Children[parent.Children.IndexOf(item) - 1];
            }

            do
            {
                parent = GetNext<TextBase>(parent, direction);
                if (parent == null)
                    return null;
            } while (!parent.Children.Any());

            return (T)(direction == Direction.Forwards ? parent.Children.First() : parent.Children.Last());
        }

        /// <summary>
        /// Example: in "ab   cd", position 2 with chars {' '} gives 5 going forwards. A stop on the
        /// document node itself counts from 0.
        /// </summary>
        public static int SkipOver(Document document, int position, IEnumerable<char> chars, Direction direction)
        {
            if (document == null)
                throw new ArgumentNullException("document");
            if (position < 0 || position > document.Text.Length)
                throw new ArgumentOutOfRangeException("position");
            if (chars == null)
                throw new ArgumentNullException("chars");

            int itemOffset;
            TextBase insertionPoint = document.GetChildAtIndex(position, GetInsertionPointRequest.ItemBefore, out itemOffset);

            insertionPoint = SkipOver(document, insertionPoint, itemOffset, chars, direction, out itemOffset);
            return (insertionPoint == document ? 0 : document.GetPosition(insertionPoint)) + itemOffset;
        }

        /// <summary>
        /// Scans the node's text from position. It returns at the first character not in chars,
        /// with offset set there; otherwise it moves to the next non-empty node, starting at its
        /// start (forwards) or its end (backwards). If the text runs out, it returns the last node
        /// with offset at its far end.
        /// </summary>
        private static TextBase SkipOver(Document document, TextBase insertionPoint, int position, IEnumerable<char> chars, Direction direction, out int offset)
        {
            if (document == null)
                throw new ArgumentNullException("document");
            if (insertionPoint == null)
                throw new ArgumentNullException("insertionPoint");
            if (position < 0 || position > insertionPoint.Text.Length)
                throw new ArgumentOutOfRangeException("position");
            if (chars == null)
                throw new ArgumentNullException("chars");

            while (insertionPoint != null)
            {
                if (direction == Direction.Forwards)
                {
                    offset = position;
                    while (offset < insertionPoint.Text.Length)
                    {
                        if (chars.Contains(insertionPoint.Text[offset]) == false)
                            return insertionPoint;
                        ++offset;
                    }
                }
                else
                {
                    // Going backwards, the character before offset is tested, so the stop lies
                    // just after it: in "ab   cd" from 5, indexes 4, 3 and 2 are spaces, 'b' at 1
                    // stops the scan, and offset is 2.
                    offset = position;
                    while (offset > 0)
                    {
                        if (chars.Contains(insertionPoint.Text[offset - 1]) == false)
                            return insertionPoint;
                        --offset;
                    }
                }
                var nextInsertionPoint = document.GetNextCharacter(insertionPoint, direction);
                if (nextInsertionPoint == null)
                    return insertionPoint;
                insertionPoint = nextInsertionPoint;
                position = direction == Direction.Forwards ? 0 : insertionPoint.Text.Length;
            }
            offset = 0;
            return null;
        }

        /// <summary>
        /// Mirror of SkipOver: it stops at the first character that is in chars. The arguments are
        /// checked only by the private overload.
        /// </summary>
        public static int SkipUntil(Document document, int position, IEnumerable<char> chars, Direction direction)
        {
            int itemOffset;
            TextBase insertionPoint = document.GetChildAtIndex(position, GetInsertionPointRequest.ItemBefore, out itemOffset);

            insertionPoint = SkipUntil(document, insertionPoint, itemOffset, chars, direction, out itemOffset);
            return (insertionPoint == document ? 0 : document.GetPosition(insertionPoint)) + itemOffset;
        }

        private static TextBase SkipUntil(Document document, TextBase insertionPoint, int position, IEnumerable<char> chars, Direction direction, out int offset)
        {
            if (document == null)
                throw new ArgumentNullException("document");
            if (insertionPoint == null)
                throw new ArgumentNullException("insertionPoint");
            if (position < 0 || position > insertionPoint.Text.Length)
                throw new ArgumentOutOfRangeException("position");
            if (chars == null)
                throw new ArgumentNullException("chars");

            while (insertionPoint != null)
            {
                if (direction == Direction.Forwards)
                {
                    offset = position;
                    while (offset < insertionPoint.Text.Length)
                    {
                        if (chars.Contains(insertionPoint.Text[offset]))
                            return insertionPoint;
                        ++offset;
                    }
                }
                else
                {
                    offset = position;
                    while (offset > 0)
                    {
                        if (chars.Contains(insertionPoint.Text[offset - 1]))
                            return insertionPoint;
                        --offset;
                    }
                }
                var nextInsertionPoint = document.GetNextCharacter(insertionPoint, direction);
                if (nextInsertionPoint == null)
                    return insertionPoint;
                insertionPoint = nextInsertionPoint;
                position = direction == Direction.Forwards ? 0 : insertionPoint.Text.Length;
            }
            offset = 0;
            return null;
        }

        #endregion
    }
}
