/*
 * Turns explorer page view models into per-page statistics and sends them to the telemetry service
 * taken from the global service container; the DTO overload also accepts null.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Storage.Services.Telemetry;
using SyreVan.Grids.Storage.Services.Telemetry.Deserializable;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.GridExplorer
{
  internal static class GridExplorerTelemetry
  {
    public static void TrackExplorerTelemetryEvent(IEnumerable<GridExplorerGridPageViewModel> pages) 
      => TrackExplorerTelemetryEvent(new ExplorerStatsDto(pages.Select(CreatePageStats).ToArray()));

    public static void TrackExplorerTelemetryEvent(ExplorerStatsDto explorerStats = null)
      => ServiceContainer.GlobalInstance.GetService<IGridTelemetryService>().TrackExplorerTelemetryEvent(explorerStats);

    private static PageStatsDto CreatePageStats(GridExplorerGridPageViewModel page)
    {
      // Example: a page of five items, two of them folders holding 3 and 4 items, gives counts [3,
      // 4] and 3 loose items.
      int[] containerCounts = page.Items.OfType<FolderItemViewModel>().Select(f => f.Page.Items.Count).ToArray();
      return new PageStatsDto(containerCounts, page.Items.Count - containerCounts.Length);
    }
  }
}
