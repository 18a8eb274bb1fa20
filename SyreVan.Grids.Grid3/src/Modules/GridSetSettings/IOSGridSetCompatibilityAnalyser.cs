/*
 * Checks whether a grid set can be used on iOS and reports every incompatibility found. The
 * constructor indexes the supplied plug-in definitions by cell sub-type, in one lookup each for
 * workspace, auto-content and live cells. The grid report then works out a grid-wide
 * workspaceSupported value. That value goes to the command checks and to every per-cell check,
 * where it turns workspace-dependent commands and auto-content into incompatibilities. Repeat
 * commands are expanded recursively before any command is judged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Modules.GridViewer.Commands;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.Grid3.GridSets;
using SyreVan.Grids.Storage.PlugIns.Framework;
using SyreVan.Grids.Storage.PlugIns.Miscellaneous;

namespace SyreVan.Grids.Grid3.Modules.GridSetSettings;

public class IOSGridSetCompatibilityAnalyser : GridSetCompatibilityAnalyser
{
  /// <summary>
  /// Maps each workspace cell sub-type to the plug-in definition that declares it.
  /// </summary>
  private readonly Dictionary<string, IPlugInDefinition> _workspacePlugInDefinitions = new();
  private readonly Dictionary<string, IPlugInDefinition> _autoContentPlugInDefinitions = new();
  private readonly Dictionary<string, IPlugInDefinition> _liveCellPlugInDefinitions = new();

  public IOSGridSetCompatibilityAnalyser(IEnumerable<IPlugInDefinition> plugInDefinitions)
  {
    foreach (var plugInDefinition in plugInDefinitions)
    {
      PopulatePluginDefinitions(plugInDefinition, plugInDefinition.WorkspaceCellTypes, _workspacePlugInDefinitions);
      PopulatePluginDefinitions(plugInDefinition, plugInDefinition.AutoContentCellTypes, _autoContentPlugInDefinitions);
      PopulatePluginDefinitions(plugInDefinition, plugInDefinition.LiveCellTypes, _liveCellPlugInDefinitions);
    }
  }

  /// <summary>
  /// Dictionary.Add throws when two definitions, or one definition twice, declare the same
  /// sub-type, so sub-types must be unique within each cell category.
  /// </summary>
  private void PopulatePluginDefinitions(IPlugInDefinition plugInDefinition,
                                         IEnumerable<ISpecialCellInfo> cellTypes,
                                         Dictionary<string, IPlugInDefinition> plugInDefinitions)
  {
    foreach (var typeName in cellTypes.Select(c => c.Info.CellSubType))
    {
      plugInDefinitions.Add(typeName, plugInDefinition);
    }
  }

  protected override IEnumerable<Incompatibility> GetGridSetIncompatibilities(GridSet gridSet)
  {
    // A set with any non-empty licence key is reported as a whole, whatever its grids contain.
    if (!string.IsNullOrEmpty(gridSet.Settings.LicenceKey))
    {
      yield return new Incompatibility(IncompatibilityType.LicensedGridSetNotSupportedOnIPad, gridSet.Name, null);
    }
  }

  protected override GridCompatibilityReport GetCompatibilityReport(GridContainer gridContainer, bool isAccessible)
  {
    var grid = gridContainer.Grid;
    var incompatibilities = GetSymbolIncompatibilities(grid,
                                                       IncompatibilityType.SymbolLibraryNotSupportedOnIPad,
                                                       true)
     .ToList();
    // Null means the grid has no workspace cell; false means workspace commands cannot work on
    // iOS.
    bool? workspaceSupported;

    // Computer control forces false without looking at the cells.
    if (grid.ComputerControl)
    {
      incompatibilities.Add(new Incompatibility(IncompatibilityType.ComputerControlNotSupported, gridContainer.Name, null));
      workspaceSupported = false;
    }
    else
    {
      // Only the first workspace cell decides the result. A grid with no workspace cell gets null,
      // and its sub-type must be in the lookup or the indexer throws.
      workspaceSupported = grid.Cells.Select(c => c.Content)
       .Where(c => c.ContentType == CellType.Workspace)
       .Select(c => (bool?)_workspacePlugInDefinitions[c.ContentSubType].IsPluginAvailableOnPlatform(EnabledPlugInSet.IOS))
       .FirstOrDefault();
    }

    return new GridCompatibilityReport(gridContainer, isAccessible)
    {
      GridIncompatibilities = GetCommandIncompatibilities(grid.Commands,
                                                          workspaceSupported)
       .Concat(incompatibilities)
       .ToList(),
      CellCompatibilityReports = grid.Cells
       .Where(c => !IsEmptyCell(c.Content) && !IsJumpCell(c.Content) && !IsLabel(c.Content))
       .Select(c => GetCompatibilityReport(c, workspaceSupported, grid))
       .ToList()
    };
  }

  protected override IEnumerable<Incompatibility> GetCellIncompatibilities(CellContentModel content,
                                                                           bool? workspaceSupported,
                                                                           Grid grid)
  {
    // When the platform feature service reports that the cell's commands are unavailable on iOS,
    // this check yields nothing for the cell.
    if (!PlatformFeatureService.AreFeaturesAvailableOnPlatform(content.Commands, PlatformType.iOS, true))
    {
      yield break;
    }

    Dictionary<string, IPlugInDefinition> pluginDefinitions = null;

    switch (content.ContentType)
    {
      case CellType.Workspace:
        pluginDefinitions = _workspacePlugInDefinitions;
        break;

      // Jump cells leave the lookup null, so they skip the plug-in check and go straight to their
      // commands.
      case CellType.Jump:
        break;

      case CellType.AutoContent:
        pluginDefinitions = _autoContentPlugInDefinitions;
        break;

      case CellType.Live:
        pluginDefinitions = _liveCellPlugInDefinitions;
        break;
    }

    // Any other content type also leaves the lookup null. For a known category, the sub-type must
    // be present in the lookup.
    if (pluginDefinitions != null &&
        !pluginDefinitions[content.ContentSubType].IsPluginAvailableOnPlatform(EnabledPlugInSet.IOS))
    {
      yield return new Incompatibility(IncompatibilityType.CellContentNotSupported, GridApp.GetSpecialCellInfo(content.ContentType, content.ContentSubType)?.DisplayName,
                                       null);
      yield break;
    }

    IEnumerable<Command> commands;

    // This fires only for an explicit false. A null, meaning no workspace cell, lets such
    // auto-content through to its command check.
    if (content.ContentType == CellType.AutoContent &&
        workspaceSupported is false && AutoContentInvokesWorkspaceCommands(content.ContentSubType))
    {
      yield return new Incompatibility(IncompatibilityType.AutoContentWorkspaceNotSupported, GridApp.GetSpecialCellInfo(content.ContentType, content.ContentSubType)?.DisplayName, null);
      yield break;
    }
    if (content.ContentType == CellType.AutoContent)
    {
      // Auto-content is judged by the commands it generates for this grid, not by its stored
      // commands.
      commands = GetAutoContentCommands(content.ContentSubType, grid);
    }
    else
    {
      commands = content.Commands;
    }

    if (commands != null)
    {
      foreach (var incompatibility in GetCommandIncompatibilities(commands, workspaceSupported))
      {
        yield return incompatibility;
      }
    }
  }

  private static IEnumerable<Incompatibility> GetCommandIncompatibilities(IEnumerable<Command> commands, bool? workspaceSupported)
  {
    foreach (var command in ExpandRepeatCommands(commands))
    {
      if (command.CommandDefinition is UnknownCommandDefinition)
      {
        yield return new Incompatibility(IncompatibilityType.CommandNotSupported, command.CommandDefinition.DisplayName, null);
      }
      else
      {
        // The plug-in lookup runs before the workspace test, so every known command definition,
        // workspace ones included, is looked up.
        var pluginDefinition = CommandDefinitionProvider.Instance.CommandPlugInDefinitions[command.CommandDefinition];

        if (IsWorkspaceCommand(command.CommandDefinition))
        {
          // Workspace commands are reported only when workspaceSupported is false, never for null
          // or true.
          if (workspaceSupported is false)
          {
            yield return new Incompatibility(IncompatibilityType.CommandWorkspaceNotSupported, command.CommandDefinition.DisplayName, null);
          }
        }
        else if (!pluginDefinition.IsPluginAvailableOnPlatform(EnabledPlugInSet.IOS))
        {
          yield return new Incompatibility(IncompatibilityType.CommandNotSupported, command.CommandDefinition.DisplayName, null);
        }
      }
    }
  }

  /// <summary>
  /// Replaces each auto-repeat command with its inner commands, recursing so that nested repeats
  /// are flattened too; a null sequence yields nothing.
  /// </summary>
  private static IEnumerable<Command> ExpandRepeatCommands(IEnumerable<Command> commands)
  {
    if (commands != null)
    {
      foreach (var command in commands)
      {
        if (command.CommandDefinition == AutoRepeatCommandDefinition.Instance)
        {
          foreach (var expandedCommand in ExpandRepeatCommands(AutoRepeatCommandDefinition.GetCommands(command.Parameters)))
          {
            yield return expandedCommand;
          }
        }
        else
        {
          yield return command;
        }
      }
    }
  }

  /// <summary>
  /// True only for exactly one command that is a jump. For example, [Jump] gives true, while [Jump,
  /// Speak] and an empty list give false.
  /// </summary>
  private static bool IsJumpCell(CellContentModel content)
  {
    if (content.Commands == null)
    {
      return false;
    }

    var cmdEnumerator = content.Commands.GetEnumerator();

    return cmdEnumerator.MoveNext()
           && cmdEnumerator.Current.CommandDefinition.IsJumpCommand
           && !cmdEnumerator.MoveNext();
  }

  /// <summary>
  /// Any type not listed here and not prefixed "EnvironmentControl." throws, so a new auto-content
  /// type must be added here.
  /// </summary>
  private static bool AutoContentInvokesWorkspaceCommands(string autoContentType)
  {
    switch (autoContentType)
    {
      case "Chat.History":
      case "Prediction":
      case "WordList":
        return true;

      case "Sms.Contacts":
      case "MusicVideo":
      case "Photos":
      case "Phone.Contacts":
      case "Email.Contacts":
      case "Contacts.Contacts":
      case "Contacts.Pictures":
      case "WebBrowser.Favourites":
      case "WebBrowser.Links":
      case "ComputerControl.Windows":
        return false;

      default:
        if (autoContentType.StartsWith("EnvironmentControl."))
        {
          return false;
        }
        throw new NotImplementedException("Auto content type not recognised.");
    }
  }
}
