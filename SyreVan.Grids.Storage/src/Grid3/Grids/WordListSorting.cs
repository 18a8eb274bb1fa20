/*
 * Word list sort order; the aliases reuse values 0 to 2, and Indexed adds 3.
 */
namespace SyreVan.Grids.Storage.Grid3.Grids;

public enum WordListSorting
{
    Manual = 0,
    Alphabetical = 1,
    Frequency = 2,
    None = Manual, NotSorted = Manual, Ascending = Alphabetical, SortAscending = Alphabetical, MostCommonFirst = Frequency,
    Unsorted = Manual, Indexed = 3
}
