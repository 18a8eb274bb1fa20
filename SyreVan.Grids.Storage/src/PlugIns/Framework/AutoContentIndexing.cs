/*
 * Combinable bit flags for auto-content indexing, where each nonzero distinct value is a single
 * bit from 1 to 128.
 */
using System;

namespace SyreVan.Grids.Storage.PlugIns.Framework
{

    [Flags]
    public enum AutoContentIndexing
    {
        None = 0,
        SortOrder = 1,
        SortAlphabetical = 2,
        Index = 4,
        /// <summary>
        /// Aliases share bits, so SortOrder, Sortable and RespectSortOrder all test the same flag.
        /// </summary>
        UseParentCellIndexOffset = 8, UseTotalCellIndex = 16, RespectSortOrder = SortOrder, Sortable = SortOrder, ToSortedPages = SortAlphabetical, AddIndexPage = Index,
        Alphabet = SortAlphabetical, Alphabetical = SortAlphabetical, GoToItemByIndex = Index, Column = 32, Row = 64, Shuffled = 128
    }
}
