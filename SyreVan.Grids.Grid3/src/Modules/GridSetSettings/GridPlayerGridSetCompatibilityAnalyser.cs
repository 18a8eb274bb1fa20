/*
 * Checks whether a grid set can run on the grid player and lists each problem at set, grid and
 * cell level against the limits passed in. The base class's public entry point first calls the
 * set-level override, then the grid-level override once per grid. The grid check works out once
 * whether the grid's workspace is supported and passes that to the cell check for each remaining
 * cell. Cells that are empty, labels, or hold a single jump command get no cell report. The checks
 * are lazy iterators that only run when the report is built with ToList.
 */
namespace SyreVan.Grids.Grid3.Modules.GridSetSettings
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
	using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
	using SyreVan.Grids.Storage;
	using SyreVan.Grids.Storage.Common;
	using SyreVan.Grids.Storage.Conversion.Grid2ToGrid3.Common;
	using SyreVan.Grids.Storage.Grid3;
	using SyreVan.Grids.Storage.Grid3.Common;
	using SyreVan.Grids.Storage.Grid3.Grids;
	using SyreVan.Grids.Storage.Grid3.Serialisation;
	using SyreVan.Grids.Storage.PlugIns;
	using SyreVan.Grids.Storage.PlugIns.Framework;
	using SyreVan.Grids.Storage.PlugIns.Framework.Workspace;
	using SyreVan.Grids.Storage.PlugIns.Navigation;

	public class GridPlayerGridSetCompatibilityAnalyser : GridSetCompatibilityAnalyser
	{
		private readonly GridSetLimits _gridSetLimits;

		/// <summary>
		/// A cell whose only command has one of these definition IDs is left out of the cell
		/// reports.
		/// </summary>
		private static string[] _supportedJumpCommands = new[] { "Jump.Back", "Jump.Home", "Jump.To" };
		private static string[] _supportedAutoContentTypes = new[] { "WordList", "Prediction" };
		/// <summary>
		/// The only workspace subtype accepted; IsWorkspaceSupported also compares against it.
		/// </summary>
		private static string _supportedWorkspaceType = "Chat";

		public GridPlayerGridSetCompatibilityAnalyser(GridSetLimits gridSetLimits)
		{
			_gridSetLimits = gridSetLimits;
		}

		/// <summary>
		/// Each of the three checks is independent and adds at most one entry, so a set gets zero
		/// to three entries here.
		/// </summary>
		protected override IEnumerable<Incompatibility> GetGridSetIncompatibilities(GridSet gridSet)
		{
			if (!string.IsNullOrEmpty(gridSet.Settings.LicenceKey))
			{
				yield return new Incompatibility(IncompatibilityType.LicensedGridSetNotSupportedOnGridPlayer, gridSet.Name);
			}

			// The test is strictly greater-than: with a limit of 100, a set of 100 grids passes
			// and 101 grids gives one entry.
			if (gridSet.Grids.Count > _gridSetLimits.MaximumGridsPerGridSet)
			{
				yield return new Incompatibility(IncompatibilityType.GridCountExceeded, null, context: _gridSetLimits.MaximumGridsPerGridSet.ToString());
			}

			// Sums the byte length of every file in every grid. Each length is widened to long
			// before the sum, so many large files don't overflow int.
			if (gridSet.Grids.Sum(gc => gc.Grid.GetFiles().Sum(f => (long)f.FileData.Data.Length)) > _gridSetLimits.MaximumGridSetFileSize)
			{
				yield return new Incompatibility(IncompatibilityType.GridSetSizeExceeded, null, context: FileData.BytesToHumanReadableString(_gridSetLimits.MaximumGridSetFileSize));
			}
		}

		protected override GridCompatibilityReport GetCompatibilityReport(GridContainer gridContainer, bool isAccessible)
		{
			var grid = gridContainer.Grid;

			// This is null when the grid has no workspace cell, and the cell checks treat that
			// differently from false.
			var workspaceSupported = IsWorkspaceSupported(grid);

			var commandIncompatibilities = grid.Commands
				.Where(c => c.CommandDefinition != ToggleSelfClosingCommandDefinition.Instance)
				.Select(c => new Incompatibility(IncompatibilityType.GridCommandNotSupported, ToggleSelfClosingCommandDefinition.Instance.DisplayName));

			var symbolIncompatibilities = GetSymbolIncompatibilities(grid, IncompatibilityType.SymbolLibraryNotSupportedOnGridPlayer, false);

			// Each file is checked on its own against the per-grid limit, not as a grid total. The
			// test is strictly greater-than.
			var bigFileIncompatibilities = grid.GetFiles()
				.Where(f => f.FileData.Data.Length > _gridSetLimits.MaximumFileSizePerGrid)
				.Select(f => new Incompatibility(IncompatibilityType.FileSizeExceeded, f.Description ?? f.FileData.FileName, FileData.BytesToHumanReadableString(_gridSetLimits.MaximumFileSizePerGrid)));

			var otherIncompatibilities = new List<Incompatibility>();

			if (grid.ComputerControl)
			{
				otherIncompatibilities.Add(new Incompatibility(IncompatibilityType.ComputerControlNotSupported, gridContainer.Name));
			}

			// GridIncompatibilities are kept in this order: commands, symbols, oversized files,
			// then the others.
			return new GridCompatibilityReport(gridContainer, isAccessible)
			{
				GridIncompatibilities = commandIncompatibilities.Concat(symbolIncompatibilities).Concat(bigFileIncompatibilities).Concat(otherIncompatibilities).ToList(),
				CellCompatibilityReports = grid.Cells.Where(c => !IsEmptyCell(c.Content) && !IsJumpCell(c.Content) && !IsLabel(c.Content)).Select(c => GetCompatibilityReport(c, workspaceSupported, grid)).ToList()
			};
		}

		/// <summary>
		/// First checks the cell's special content type, then every command on the cell.
		/// </summary>
		protected override IEnumerable<Incompatibility> GetCellIncompatibilities(CellContentModel content, bool? workspaceSupported, Grid grid)
		{
			switch (content.ContentType)
			{
				case CellType.Workspace:
					if (content.ContentSubType != _supportedWorkspaceType)
					{
						yield return new Incompatibility(IncompatibilityType.WorkspacePageNotSupported, GridApp.GetSpecialCellInfo(content.ContentType, content.ContentSubType)?.DisplayName);
					}

					break;
				// An auto subtype outside the supported list yields one entry and then breaks, so
				// its commands are not checked. A supported subtype is flagged only when
				// workspaceSupported is false, not when it is null. Then every auto content
				// command except the activate one is reported.
				case CellType.Auto:
					if (!_supportedAutoContentTypes.Contains(content.ContentSubType))
					{
						yield return new Incompatibility(IncompatibilityType.WorkspacePageNotSupported, GridApp.GetSpecialCellInfo(content.ContentType, content.ContentSubType)?.DisplayName);
						break;
					}
					else if (workspaceSupported == false)
					{
						yield return new Incompatibility(IncompatibilityType.AutoContentNotSupportedBecauseWorkplacePageNotSupported, GridApp.GetSpecialCellInfo(content.ContentType, content.ContentSubType)?.DisplayName);
					}

					foreach (var autoContentCommand in GetAutoContentCommands(content.ContentSubType, grid))
					{
						yield return new Incompatibility(IncompatibilityType.AutoContentCommandNotSupported, autoContentCommand.CommandDefinition.DisplayName);
					}

					break;
				// Map cells are always reported.
				case CellType.Map:
					yield return new Incompatibility(IncompatibilityType.WorkspacePageNotSupported, GridApp.GetSpecialCellInfo(content.ContentType, content.ContentSubType)?.DisplayName);
					break;
			}

			// Each command yields at most one entry, because the checks run in this order. A
			// command that fails conversion is never tested for grammar or workspace use.
			if (content.Commands != null)
			{
				foreach (var command in content.Commands)
				{
					if (!IsSupportedCommand(command))
					{
						yield return new Incompatibility(IncompatibilityType.CommandNotSupported, command.CommandDefinition.DisplayName);
					}
					else if (RequiresGrammarSupport(command))
					{
						yield return new Incompatibility(IncompatibilityType.GrammarCommandsNotSupported, command.CommandDefinition.DisplayName);
					}
					else if (IsWorkspaceCommand(command.CommandDefinition) && workspaceSupported == false)
					{
						yield return new Incompatibility(IncompatibilityType.CommandWorkspaceNotSupported, command.CommandDefinition.DisplayName);
					}
				}
			}
		}

		/// <summary>
		/// A grammar command whose part of speech is NoChange does not count as needing grammar
		/// support.
		/// </summary>
		private static bool RequiresGrammarSupport(Command command)
		{
			return command.CommandDefinition is GrammarCommandDefinition && GrammarCommandDefinition.GetPartOfSpeech(command.Parameters) != PartOfSpeech.NoChange;
		}

		/// <summary>
		/// Only the first workspace cell found decides the result.
		/// </summary>
		private static bool? IsWorkspaceSupported(Grid grid)
		{
			var workspaceCell = grid.Cells.FirstOrDefault(c => c.Content.ContentType == CellType.Workspace);
			return workspaceCell == null ? (bool?)null : workspaceCell.Content.ContentSubType == _supportedWorkspaceType;
		}

		/// <summary>
		/// Returns true only when there is exactly one command and it is a supported jump. With two
		/// commands, the second MoveNext returns true, so the result is false.
		/// </summary>
		private static bool IsJumpCell(CellContentModel content)
		{
			if (content.Commands == null) return false;

			using (var it = content.Commands.GetEnumerator())
			{
				// is there a first command
				if (it.MoveNext())
				{
					return IsJumpCommand(it.Current.CommandDefinition) && !it.MoveNext();
				}

				return false;
			}
		}

		/// <summary>
		/// A command counts as supported when converting it back gives at least one command. A
		/// NotSupportedException counts as unsupported; any other exception propagates.
		/// </summary>
		private static bool IsSupportedCommand(Command command)
		{
			try
			{
				return CommandConverterHelper.ConvertBack(command).Any();
			}
			catch (NotSupportedException)
			{
				return false;
			}
		}

		/// <summary>
		/// IDs are matched with the default, case-sensitive string comparison.
		/// </summary>
		private static bool IsJumpCommand(CommandDefinition commandDefinition)
		{
			return _supportedJumpCommands.Contains(commandDefinition.ID);
		}
	}
}
