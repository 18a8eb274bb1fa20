/*
 * Aggregates page statistics. TotalGridSets is summed once at construction, while PageCount reads
 * the collection live, so later changes to the collection alter only PageCount.
 */
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Storage.Services.Telemetry.Deserializable
{
    public class ExplorerStatsDto
    {
        public ExplorerStatsDto(IReadOnlyCollection<PageStatsDto> pages)
        {
            Pages = pages;
            TotalGridSets = pages.Sum(p => p.TotalGridSets);
        }

        public IReadOnlyCollection<PageStatsDto> Pages { get; }
        public int PageCount => Pages.Count;
        public int TotalGridSets { get; }
    }
}
