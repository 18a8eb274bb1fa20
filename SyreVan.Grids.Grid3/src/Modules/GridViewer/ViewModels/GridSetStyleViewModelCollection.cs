/*
 * Keeps grid set style view models in step with a style model collection and looks them up by key.
 * GetBuiltInStyle returns the style with a given key, creating it from GridSetStyleFactory and
 * adding it when it is missing. The lookup-and-add and every insertion take the same lock, so two
 * callers cannot both add the same built-in style. Reorder raises a Reset without changing any
 * items.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using SyreVan.Collections.Generic;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Styles;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
    public class GridSetStyleViewModelCollection : ObservableViewModelSynchronisingCollection<GridSetStyleViewModel, GridSetStyle>
    {
        public GridSetStyleViewModelCollection(GridSetStyleCollection modelCollection)
            : base(new System.Collections.Generic.Dictionary<System.Type, System.Func<GridSetStyle, GridSetStyleViewModel>>()
            {
                { typeof (GridSetStyle), s => new GridSetStyleViewModel(s) }
            },
            modelCollection, true)
        {
        }

        public GridSetStyleViewModel GetBuiltInStyle(string key)
        {
            // The lock is reentrant, so the Add below can enter InsertItem, which takes the same
            // lock, without blocking.
            lock (_insertLock)
            {
                var viewModel = this[key];
                if (viewModel == null)
                {
                    var model = GridSetStyleFactory.CreateStyle(key);
                    viewModel = new GridSetStyleViewModel(model);
                    Add(viewModel);
                }
                return viewModel;
            }
        }

        /// <summary>
        /// Maps a command category to its style key and then behaves like the key overload.
        /// </summary>
        public GridSetStyleViewModel GetBuiltInStyle(CommandCategory category)
        {
            return GetBuiltInStyle(GridSetStyleCollection.GetCategoryStyleKey(category));
        }

        private readonly object _insertLock = new object();
        protected override void InsertItem(int index, GridSetStyleViewModel item)
        {
            lock (_insertLock)
            {
                base.InsertItem(index, item);
            }
        }

        public GridSetStyleViewModel this[string key]
        {
            // Returns null when no style has the key, and throws InvalidOperationException if more
            // than one does.
            get { return this.SingleOrDefault(s => s.Key == key); }
        }

        public void Reorder()
        {
            // Listeners re-read the whole collection as if it had been rebuilt; the items
            // themselves are untouched.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
