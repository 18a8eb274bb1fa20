/*
 * Keeps a grid set's register of file keys in step with its list of grid containers. Each insert,
 * replacement, removal or clear first tells the parent GridSet to add or remove the affected
 * containers' file keys, and only then changes the list through the base class. The base class
 * raises CollectionChanged, so observers see the register already updated. Containers can also be
 * found by name ignoring case, and they can be put in display order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage.Utils;

namespace SyreVan.Grids.Storage.Grid3.Grids
{
    public class GridContainerCollection : System.Collections.ObjectModel.ObservableCollection<GridContainer>
    {
        private readonly GridSet _parent;

        /// <summary>
        /// Returns the first container whose name matches ignoring case, or null when none does.
        /// </summary>
        public GridContainer this[string name]
        {
            get { return this.FirstOrDefault(x => string.Compare(x.Name, name, StringComparison.OrdinalIgnoreCase) == 0); }
        }

        public GridContainerCollection(GridSet parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// The keys are released before base.ClearItems, because afterwards the containers can no
        /// longer be enumerated.
        /// </summary>
        protected override void ClearItems()
        {
            foreach (var container in this)
            {
                foreach (var key in container.GetFileKeys())
                {
                    _parent.RemoveFileKey(key);
                }
            }

            base.ClearItems();
        }

        protected override void InsertItem(int index, GridContainer item)
        {
            foreach (var key in item.GetFileKeys())
            {
                _parent.AddFileKey(key);
            }

            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            // this[index] here is the integer indexer, and it still holds the item about to be
            // removed, so its keys are read before base.RemoveItem drops it.
            foreach (var key in this[index].GetFileKeys())
            {
                _parent.RemoveFileKey(key);
            }

            base.RemoveItem(index);
        }

        protected override void SetItem(int index, GridContainer item)
        {
            // The old item's keys are released before the new item's are added, and both happen
            // while the slot still holds the old item.
            foreach (var key in this[index].GetFileKeys())
            {
                _parent.RemoveFileKey(key);
            }

            foreach (var key in item.GetFileKeys())
            {
                _parent.AddFileKey(key);
            }

            base.SetItem(index, item);
        }

        /// <summary>
        /// Returns a deferred query over the live collection. False sorts before true, so the home
        /// grid (an exact, case-sensitive name match) comes first, and names without " - " come
        /// before names that contain it. Items are then ordered by group name ignoring case, and
        /// finally by a NaturalStringComparer built over a case-insensitive ordinal compare. When
        /// homeGridNameFirst is null, the first key is true for every item and has no effect.
        /// </summary>
        public IEnumerable<GridContainer> Sort(string homeGridNameFirst = null)
        {
            return this
                .OrderBy(g => homeGridNameFirst == null || g.Name != homeGridNameFirst)
                .ThenBy(g => g.Name.Contains(" - "))
                .ThenBy(g => g.ExtractGroupName(), StringComparer.OrdinalIgnoreCase)
                .ThenBy(g => g.Name, new NaturalStringComparer(StringComparer.OrdinalIgnoreCase.Compare));
        }
    }
}
