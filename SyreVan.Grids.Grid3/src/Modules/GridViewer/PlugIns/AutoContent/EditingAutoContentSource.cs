/*
 * Source whose items are made on demand by a supplied function and kept, so items already made are
 * reused. It is always visible, offers no commands and gives no last-page item, and whether
 * automatic more is enabled is fixed at construction.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Styles;
using SyreVan.Grids.Storage.PlugIns.Framework.SpecialCells;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent
{
    public class EditingAutoContentSource : AutoContentSource
    {
        /// <summary>
        /// Called with the 1-based position of the item to create.
        /// </summary>
        private readonly Func<int, CellContentBase> _fabricator;
        private readonly List<CellContentBase> _items;

        public override AutoContentInfoDefinitionBase CellInfo { get; }

        public override bool IsAutomaticMoreEnabled { get; }

        public override bool AlwaysVisible => true;

        public override IEnumerable<CellContentBase> GetItems(out CellContentBase optionalLastPageItem)
        {
            optionalLastPageItem = null;
            return _items;
        }

        public EditingAutoContentSource(AutoContentInfoDefinitionBase cellInfo, Func<int, CellContentBase> fabricator, bool isAutomaticMoreEnabled)
        {
            CellInfo = cellInfo;
            _fabricator = fabricator;
            _items = new List<CellContentBase>();
            IsAutomaticMoreEnabled = isAutomaticMoreEnabled;
        }

        /// <summary>
        /// Grows the list until it holds more items than cellCount and never shrinks it. For
        /// example, from an empty list EnsureContent(2) calls the function with 1, 2 and 3, leaving
        /// three items; a later EnsureContent(1) adds nothing.
        /// </summary>
        public void EnsureContent(int cellCount)
        {
            while (_items.Count <= cellCount)
            {
                _items.Add(_fabricator.Invoke(_items.Count + 1));
            }
        }

        public override IEnumerable<Command> GetCommands(CellContentBase cellContent) => [];
    }
}
