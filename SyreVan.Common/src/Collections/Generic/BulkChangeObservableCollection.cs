/*
 * Extends ObservableCollection so that adding or removing a batch writes straight to the inner
 * Items list, which raises no per-item events. It then announces the whole change at once through
 * RaiseReset, and listeners must treat that Reset as a reason to reread everything.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace SyreVan.Collections.Generic
{
    /// <summary>An observable collection that adds or removes many items with one Reset notification.</summary>
    public class BulkChangeObservableCollection<T> : ObservableCollection<T>
    {
        public BulkChangeObservableCollection()
        {
        }

        public BulkChangeObservableCollection(IEnumerable<T> items)
            : base(items)
        {
        }

        /// <param name="replaceItems">The items take the place of all there were.</param>
        /// <param name="bulkChange">One Reset notification; else one Add notification per item.</param>
        public void AddRange(IEnumerable<T> items, bool replaceItems = false, bool bulkChange = true)
        {
            // The items are copied first, so a sequence computed from this collection is fully
            // read before Items.Clear empties it.
            List<T> added = items.ToList();
            // Without bulk change, a plain add goes through Add with one notification per item;
            // with replaceItems the bulk path below is taken anyway.
            if (!bulkChange && !replaceItems)
            {
                foreach (T item in added)
                {
                    Add(item);
                }
                return;
            }
            // Adding nothing raises nothing, but replacing with nothing still clears the list and
            // raises Reset.
            if (added.Count == 0 && !replaceItems)
                return;

            // Throws, as ObservableCollection's own changes do, when a change is made from inside
            // a CollectionChanged handler while other handlers are listening.
            CheckReentrancy();
            if (replaceItems)
            {
                Items.Clear();
            }
            foreach (T item in added)
            {
                Items.Add(item);
            }
            RaiseReset();
        }

        public void RemoveRange(IEnumerable<T> items)
        {
            List<T> removed = items.ToList();
            CheckReentrancy();
            bool changed = false;
            foreach (T item in removed)
            {
                // Remove takes out only the first equal item, so an item listed twice removes two
                // copies; items not present are ignored.
                changed |= Items.Remove(item);
            }
            // Reset is raised only if at least one item was removed.
            if (changed)
                RaiseReset();
        }

        private void RaiseReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            // "Item[]" is the property name that bindings watch for changes through the indexer.
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
