/*
 * Treats two jumps as equal when their targets match case-insensitively and their feature sets
 * match; the source is not compared.
 */
using System;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.GridSetSettings;

internal class JumpComparer : IEqualityComparer<Jump>
{
  public bool Equals(Jump x, Jump y)
  {
    return x.TargetGrid.Equals(y.TargetGrid, StringComparison.OrdinalIgnoreCase) &&
           x.RequiredFeatures.SetEquals(y.RequiredFeatures);
  }

  public int GetHashCode(Jump jump)
  {
    // Lowercasing keeps the hash consistent with the case-insensitive target comparison.
    return jump.TargetGrid.ToLowerInvariant().GetHashCode();
  }
}
