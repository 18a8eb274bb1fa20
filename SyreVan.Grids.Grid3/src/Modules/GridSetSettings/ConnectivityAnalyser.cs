/*
 * Works out which grids of a grid set can be reached by following jump commands from the start
 * grid. The constructor does all the work once. It walks the jumps depth-first, marks each target
 * as reachable, and feeds jumps to existing grids into a JumpGraph. It also records grids whose
 * jumps name a grid that is not in the set. The results are exposed as sorted name arrays,
 * including those the JumpGraph returns after it is processed from the start grid with the
 * supplied iOS feature check.
 */
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Grids.Storage.PlugIns.Settings;

namespace SyreVan.Grids.Grid3.Modules.GridSetSettings
{
  public class ConnectivityAnalyser
  {
    private readonly GridSet _gridSet;
    private readonly HashSet<string> _allGridNames;

    public string[] InaccessibleGrids { get; }
    public string[] IOSInaccessibleGrids { get; }
    public string[] GridsWithJumpsToMissingGrids { get; }
    public string[] GridsWithInconsistentFeatureRequirements { get; }

    public ConnectivityAnalyser(GridSet gridSet, Func<PlatformFeature, bool> isFeatureAvailableOnIOS)
    {
      _gridSet = gridSet;
      _allGridNames = new HashSet<string>(gridSet.GridNames);
      // The start grid counts as reachable even though no jump leads to it.
      var accessibleGridNames = new HashSet<string> { _gridSet.Settings.StartGrid };
      var gridsWithJumpsToMissingGrids = new HashSet<string>();
      var visitedGridJumpSets = new HashSet<string>();
      var jumpGraph = new JumpGraph(isFeatureAvailableOnIOS);

      // EnumerateJumps is lazy, so grids are entered and added to the visited set while this loop
      // runs.
      foreach (var jump in EnumerateJumps(_gridSet.Grids[_gridSet.Settings.StartGrid], visitedGridJumpSets))
      {
        accessibleGridNames.Add(jump.TargetGrid);

        // Check for jumps to missing grids.
        if (_allGridNames.Contains(jump.TargetGrid, StringComparer.OrdinalIgnoreCase))
        {
          jumpGraph.AddJump(jump);
        }
        else
        {
          gridsWithJumpsToMissingGrids.Add(jump.SourceGrid);
        }
      }

      InaccessibleGrids = _allGridNames.Except(accessibleGridNames, StringComparer.OrdinalIgnoreCase).OrderBy(n => n).ToArray();
      GridsWithJumpsToMissingGrids = gridsWithJumpsToMissingGrids.OrderBy(n => n).ToArray();

      // Processed only after the loop above has added every reachable jump to the graph.
      jumpGraph.ProcessJumps(_gridSet.Settings.StartGrid);

      IOSInaccessibleGrids = InaccessibleGrids.Concat(jumpGraph.GetIOSInaccessibleGrids()).OrderBy(n => n).ToArray();
      GridsWithInconsistentFeatureRequirements = jumpGraph.GetGridsWithInconsistentFeatureRequirements().OrderBy(n => n).ToArray();
    }

    private IEnumerable<Jump> EnumerateJumps(GridContainer gridContainer, HashSet<string> visitedGridNames)
    {
      // Marking the grid on entry stops cycles: with Start jumping to A and A back to Start, the
      // walk yields Start's jumps, enters A, yields A→Start, and does not enter Start again.
      visitedGridNames.Add(gridContainer.Name);
      var targetGrids = new List<string>();

      foreach (var commands in gridContainer.Grid.GetCommandCollections())
      {
        foreach (var jump in GetJumps(commands, gridContainer.Name))
        {
          yield return jump;

          if (_allGridNames.Contains(jump.TargetGrid, StringComparer.OrdinalIgnoreCase))
          {
            targetGrids.Add(jump.TargetGrid);
          }
        }
      }

      // Recursion starts only after all of this grid's jumps are yielded, and a target listed
      // twice is entered once, since the visited check runs at recursion time.
      foreach (var targetGrid in targetGrids)
      {
        if (!visitedGridNames.Contains(targetGrid, StringComparer.OrdinalIgnoreCase))
        {
          foreach (var jump in EnumerateJumps(_gridSet.Grids[targetGrid], visitedGridNames))
          {
            yield return jump;
          }
        }
      }
    }

    private IEnumerable<Jump> GetJumps(CommandCollection commands, string sourceGrid)
    {
      // Deferred query over the same collection, so every jump in a collection gets all
      // required-feature commands in it, wherever they sit.
      var requiredFeatures = commands
        .Where(c => c.CommandDefinition == RequiredFeatureCommandDefinition.Instance)
        .Select(c => RequiredFeatureCommandDefinition.GetPlatformFeature(c.Parameters));

      return commands
        .Where(c => c.CommandDefinition == JumpToGridCommandDefinition.Instance)
        .Select(c => new Jump(sourceGrid, JumpToGridCommandDefinition.GetGridName(c.Parameters), requiredFeatures));
    }
  }
}
