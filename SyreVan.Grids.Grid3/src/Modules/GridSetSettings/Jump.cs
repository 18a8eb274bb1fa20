/*
 * Records one jump from a source grid to a target grid, with its required platform features copied
 * into a set so that order and duplicates do not matter.
 */
using System.Collections.Generic;
using SyreVan.Grids.Storage;

namespace SyreVan.Grids.Grid3.Modules.GridSetSettings;

internal class Jump
{
  public Jump(string sourceGrid, string targetGrid, IEnumerable<PlatformFeature> requiredFeatures)
  {
    SourceGrid = sourceGrid;
    TargetGrid = targetGrid;
    RequiredFeatures = new HashSet<PlatformFeature>(requiredFeatures);
  }

  public string SourceGrid { get; }

  public string TargetGrid { get; }

  public HashSet<PlatformFeature> RequiredFeatures { get; }
}
