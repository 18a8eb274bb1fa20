namespace SyreVan.Grids.Storage.Grid3.Grids;

public enum WordListSorting
{
    Manual = 0,
    Alphabetical = 1,
    Frequency = 2
}
