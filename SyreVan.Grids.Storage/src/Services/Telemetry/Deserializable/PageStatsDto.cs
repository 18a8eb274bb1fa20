/*
 * Statistics for one page: the grid sets in each folder plus those placed directly on the page.
 * Totals are fixed at construction; for example, folders {2, 3} with 4 on the page give
 * GridSetsInFolders 5, TotalGridSets 9 and FolderCount 2.
 */
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Storage.Services.Telemetry.Deserializable
{
    public class PageStatsDto
    {
        public PageStatsDto(IReadOnlyCollection<int> gridSetsPerFolder, int gridSetsOnPage)
        {
            GridSetsPerFolder = gridSetsPerFolder;
            GridSetsInFolders = gridSetsPerFolder.Sum();
            GridSetsOnPage = gridSetsOnPage;
            TotalGridSets = GridSetsInFolders + GridSetsOnPage;
        }

        public IReadOnlyCollection<int> GridSetsPerFolder { get; }
        public int FolderCount => GridSetsPerFolder.Count;
        public int GridSetsInFolders { get; }
        public int GridSetsOnPage { get; }
        public int TotalGridSets { get; }
    }
}
