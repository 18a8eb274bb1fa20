/*
 * An ObservableCollection that tracks whether it differs from a baseline. Items added since the
 * last reset are remembered, so removing one of them cancels out; removing any other item, or a
 * Reset, sets the dirty flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Xml.Serialization;

namespace SyreVan.Grids.Storage.Common.Serialization
{
    public class SerializableObservableCollection<T> : ObservableCollection<T>
    {
        private bool _isDirty;

        [XmlIgnore]
        public bool IsDirty
        {
            // Adding x and then removing x leaves the collection clean, because x comes off the
            // added list again.
            get => _isDirty || _addedItems.Count != 0;

            // Setting either value clears the added list, so assigning false makes the current
            // contents the new baseline.
            set
            {
                _isDirty = value;
                _addedItems.Clear();
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            if (e.NewItems != null)
            {
                foreach (T newItem in e.NewItems)
                {
                    _addedItems.Add(newItem);
                }
            }

            if (e.OldItems != null)
            {
                foreach (T oldItem in e.OldItems)
                {
                    if (!_addedItems.Remove(oldItem))
                    {
                        // This also clears the added list, but the collection stays dirty through
                        // the flag.
                        IsDirty = true;
                    }
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                IsDirty = true;
            }
        }

        private List<T> _addedItems = new List<T>();

    }
}
