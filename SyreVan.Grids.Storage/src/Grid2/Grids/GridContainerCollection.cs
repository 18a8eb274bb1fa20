/*
 * Keeps grid containers by name and loads a missing one on first indexer access. Add, Remove and
 * the indexer's load all go through one dictionary. Add and Remove raise a Reset change
 * notification, but the indexer's load and EnsureGridNotLoaded do not. Enumeration yields only the
 * containers currently held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace SyreVan.Grids.Storage.Grid2.Grids
{
    public class GridContainerCollection : IEnumerable<GridContainer>, INotifyCollectionChanged
    {
        /// <summary>
        /// Uses the default string comparer, so names are matched case-sensitively.
        /// </summary>
        private readonly Dictionary<string, GridContainer> _gridCache;
        private readonly User _user;

        public GridContainer this[string name]
        {
            get
            {
                // An unknown name builds a new container for this user. If building it throws, the
                // error is logged and rethrown with nothing cached, so a later access tries again.
                EnsureGridLoaded(name);
                return _gridCache[name];
            }
        }

        public GridContainerCollection(User user)
        {
            _gridCache = new Dictionary<string, GridContainer>();
            _user = user;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        private void OnCollectionChanged()
        {
            var e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            // The handler is copied to a local first so that an unsubscribe between the null check
            // and the call cannot leave a null delegate to invoke.
            var changed = CollectionChanged;

            if (changed != null) changed(this, e);
        }

        public void Add(GridContainer item)
        {
            // Indexing by name replaces any container already held under the same name instead of
            // throwing.
            _gridCache[item.Name] = item;
            OnCollectionChanged();
        }

        public void Remove(GridContainer item)
        {
            _gridCache.Remove(item.Name);
            OnCollectionChanged();
        }

        private void EnsureGridLoaded(string name)
        {
            if (!_gridCache.ContainsKey(name))
                try
                {
                    var grid = new GridContainer(_user, name);
                    _gridCache.Add(name, grid);
                }
                catch (Exception e)
                {
                    Logger.Instance.ErrorFormat("Error loading grid: {0}", e);
                    throw;
                }
        }

        internal void EnsureGridNotLoaded(string name)
        {
            // Drops the cached container without notifying listeners, so the next indexer access
            // for this name builds a fresh one.
            _gridCache.Remove(name);
        }

        public IEnumerator<GridContainer> GetEnumerator()
        {
            return _gridCache.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
