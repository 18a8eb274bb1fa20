/*
 * An observable child list that keeps each item's Parent in step with membership. It checks
 * through the owner that an item is an allowed child before inserting it. It clears the owner's
 * cached Text on every change, even while the owner ignores CollectionChanged.
 */
using System;
using System.Collections.ObjectModel;

namespace SyreVan.Text.ObjectModel
{
    /// <summary>The children of a text base: each child added gets the text base as its parent.</summary>
    public class TextBaseCollection : ObservableCollection<TextBase>
    {
        private readonly TextBase _owner;

        internal TextBaseCollection(TextBase owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, TextBase item)
        {
            // Adopt runs before the base insert, so a null or disallowed item throws before the
            // list changes or CollectionChanged is raised.
            Adopt(item);
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, TextBase item)
        {
            this[index].Parent = null;
            Adopt(item);
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            // The cache is cleared before base.RemoveItem raises CollectionChanged, so handlers
            // see fresh text.
            _owner.InvalidateText();
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                item.Parent = null;
            }
            // Each removed item loses its Parent before the list is emptied.
            _owner.InvalidateText();
            base.ClearItems();
        }

        private void Adopt(TextBase item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            if (!_owner.AcceptsChild(item))
            {
                throw new ArgumentException(item.GetType().Name + " cannot be a child of " + _owner.GetType().Name + ".");
            }
            item.Parent = _owner;
            _owner.InvalidateText();
        }
    }
}
