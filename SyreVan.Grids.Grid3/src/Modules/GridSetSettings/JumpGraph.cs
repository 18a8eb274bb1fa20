/*
 * Traces every route of jumps from a starting grid and records, for each grid reached, the
 * distinct sets of feature requirements along those routes. AddJump builds the graph and
 * ProcessJumps must run before either query. One query finds grids for which no recorded
 * requirement holds on iOS. The other finds grids reached under requirements that differ from one
 * another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Storage;

namespace SyreVan.Grids.Grid3.Modules.GridSetSettings;

internal class JumpGraph
{
  private static readonly JumpComparer _jumpComparer = new JumpComparer();
  private static readonly PlatformFeatureRequirementsEqualityComparer _featureRequirementsComparer =
    new PlatformFeatureRequirementsEqualityComparer();
  /// <summary>
  /// Each source's set uses JumpComparer, so a second jump to the same target with the same
  /// features is dropped.
  /// </summary>
  private readonly Dictionary<string, HashSet<Jump>> _jumpsFromGrid = new(StringComparer.OrdinalIgnoreCase);
  private readonly Func<PlatformFeature, bool> _isFeatureAvailableOnIOS;
  private readonly Dictionary<string, HashSet<PlatformFeature[][]>> _featureRequirementsForGrid = new(StringComparer.OrdinalIgnoreCase);

  public JumpGraph(Func<PlatformFeature, bool> isFeatureAvailableOnIOS)
  {
    _isFeatureAvailableOnIOS = isFeatureAvailableOnIOS;
  }

  public void AddJump(Jump jump)
  {
    if (_jumpsFromGrid.TryGetValue(jump.SourceGrid, out var jumps))
    {
      jumps.Add(jump);
    }
    else
    {
      _jumpsFromGrid.Add(jump.SourceGrid, new HashSet<Jump>(new[] { jump }, _jumpComparer));
    }
  }

  public void ProcessJumps(string startingGrid)
  {
    // Clearing discards results from an earlier start; the added jumps are kept.
    _featureRequirementsForGrid.Clear();
    var route = new List<Jump>();
    ProcessJumps(startingGrid, route);
  }

  private void ProcessJumps(string currentGrid, List<Jump> route)
  {
    if (_jumpsFromGrid.TryGetValue(currentGrid, out var jumps))
    {
      foreach (var jump in jumps)
      {
        route.Add(jump);

        if (!_featureRequirementsForGrid.TryGetValue(jump.TargetGrid, out var requirements))
        {
          requirements = new HashSet<PlatformFeature[][]>(_featureRequirementsComparer);
          _featureRequirementsForGrid.Add(jump.TargetGrid, requirements);
        }

        var requirement = GetFeatureRequirementsForRoute(route);

        // Recursion continues only when this route gives a requirement not yet recorded for the
        // target, so revisiting under an equivalent requirement stops there.
        if (requirements.Add(requirement))
        {
          ProcessJumps(jump.TargetGrid, route);
        }
        // Backtracks, so the route always holds just the current path.
        route.RemoveAt(route.Count - 1);
      }
    }
  }

  private static PlatformFeature[][] GetFeatureRequirementsForRoute(List<Jump> jumpHistory)
  {
    // Jumps with no features are dropped, so a feature-free route yields an empty array.
    return jumpHistory.Where(j => j.RequiredFeatures.Any()).Select(j => j.RequiredFeatures.ToArray()).ToArray();
  }

  public IEnumerable<string> GetIOSInaccessibleGrids()
  {
    // The starting grid appears only if some jump leads back to it.
    return _featureRequirementsForGrid
     .Where(p => p.Value.All(r => !PlatformFeatureRequirementsEqualityComparer.EvaluateExpression(r,
                                                                                                  _isFeatureAvailableOnIOS)))
     .Select(p => p.Key);
  }

  public IEnumerable<string> GetGridsWithInconsistentFeatureRequirements()
  {
    return _featureRequirementsForGrid
     .Where(p => !AreFeatureRequirementsConsistent(p.Value))
     .Select(p => p.Key);
  }

  private static bool AreFeatureRequirementsConsistent(HashSet<PlatformFeature[][]> requirements)
  {
    // Sets are always non-empty, because each is created just before its first Add. For example, a
    // grid reached once requiring [[Camera]] and once with no requirement is reported as
    // inconsistent.
    var firstRequirement = requirements.First();

    return requirements.Skip(1).All(r => _featureRequirementsComparer.Equals(firstRequirement, r));
  }
}
