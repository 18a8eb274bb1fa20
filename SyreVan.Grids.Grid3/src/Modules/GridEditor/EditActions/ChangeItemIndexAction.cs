/*
 * Moves one item of a non-generic list from one index to another as an undoable edit, and undo
 * does the reverse move. Lists that implement IMovableItems perform the move themselves. For other
 * lists the item is removed and then inserted again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class ChangeItemIndexAction : GridEditAction
    {
        private readonly IList _items;
        private readonly int _oldIndex;
        private readonly int _newIndex;

        public override IEnumerable<string> InvalidatedThumbnails => Enumerable.Empty<string>();

        /// <summary>
        /// Both indices must be below Count and must differ. Negative indices are not checked here.
        /// </summary>
        public override bool IsEffective => _oldIndex != _newIndex && _oldIndex < _items.Count && _newIndex < _items.Count;

        public ChangeItemIndexAction(IList items, int oldIndex, int newIndex)
        {
            _items = items;
            _oldIndex = oldIndex;
            _newIndex = newIndex;
        }

        protected override void OnExecute()
        {
            ChangeItemIndex(_oldIndex, _newIndex);
        }

        protected override void OnUndo()
        {
            ChangeItemIndex(_newIndex, _oldIndex);
        }

        private void ChangeItemIndex(int oldIndex, int newIndex)
        {
            if (_items is IMovableItems movableItems)
            {
                movableItems.Move(oldIndex, newIndex);
            }
            else
            {
                var item = _items[oldIndex];
                _items.RemoveAt(oldIndex);
                // RemoveAt has already shrunk Count by one. With three items and a move from 0 to
                // 2, Count is 2 at this point, so the item is appended and ends at index 2.
                if (newIndex >= _items.Count)
                {
                    _items.Add(item);
                }
                else
                {
                    _items.Insert(newIndex, item);
                }
            }
        }
    }
}
