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
    }
}
