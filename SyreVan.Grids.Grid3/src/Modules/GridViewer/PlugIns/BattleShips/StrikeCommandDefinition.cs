/*
 * An internal command that carries a strike's target as integer X and Y parameters. Static helpers
 * read and write these values in a parameter dictionary, and one instance is created on first
 * access.
 */
using System.Collections.Generic;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage.Grid3.Common;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.BattleShips;

public class StrikeCommandDefinition : InternalCommandDefinition
{
  private const string CommandID = "internal.battleshipsselectautocontentcell";
  private const string XParameterKey = "X";
  private const string YParameterKey = "Y";

  private static StrikeCommandDefinition? _instance;

  public override string ID => CommandID;
  public static StrikeCommandDefinition Instance => _instance ?? (_instance = new StrikeCommandDefinition());

  public override CommandExecutionType GetExecutionType(ParameterDictionary parameters)
  {
    // Every strike is reported as fast, whatever its parameters.
    return CommandExecutionType.Fast;
  }
  public static int GetX(ParameterDictionary parameters)
  {
    // The stored value is unboxed straight to int, so a value of another type throws
    // InvalidCastException and a null value throws NullReferenceException.
    return (int)parameters[XParameterKey].Value!;
  }

  public static void SetX(ParameterDictionary parameters, int value)
  {
    parameters[XParameterKey].Value = value;
  }

  public static int GetY(ParameterDictionary parameters)
  {
    return (int)parameters[YParameterKey].Value!;
  }

  public static void SetY(ParameterDictionary parameters, int value)
  {
    parameters[YParameterKey].Value = value;
  }

  public sealed override IEnumerable<ParameterDefinition> ParameterDefinitions
  {
    get
    {
      // Both coordinates default to 0 when a command is created without them.
      yield return new IntParameterDefinition(XParameterKey, 0);
      yield return new IntParameterDefinition(YParameterKey, 0);
    }
  }

  private StrikeCommandDefinition()
  {
  }
}
