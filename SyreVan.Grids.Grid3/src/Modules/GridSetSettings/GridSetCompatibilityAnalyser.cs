/*
 * Base for compatibility analysers: it drives report building and holds the shared checks. The
 * public GetCompatibilityReport collects set-level entries through a virtual hook that yields
 * nothing by default. It then builds one grid report per grid, marking a grid as not accessible
 * when its name is in orphanedGridNames. Subclasses supply the grid and cell checks, and cell
 * reports go through a protected helper that records position and caption. Static helpers decide
 * symbol library support, empty and label cells, workspace commands and auto content commands.
 */
namespace SyreVan.Grids.Grid3.Modules.GridSetSettings
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Workspace;
	using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;
	using SyreVan.Grids.Storage.Grid3;
	using SyreVan.Grids.Storage.Grid3.Common;
	using SyreVan.Grids.Storage.Grid3.Grids;
	using SyreVan.Grids.Storage.PlugIns.AutoContent;
	using SyreVan.Translation;

	using SymbolReference = Symbols.SymbolLibraryService.SymbolReference;

	public abstract class GridSetCompatibilityAnalyser
	{
		/// <summary>
		/// orphanedGridNames is used for a Contains test on every grid, so it must not be null.
		/// </summary>
		public GridSetCompatibilityReport GetCompatibilityReport(GridSet gridSet, IReadOnlyCollection<string> orphanedGridNames)
		{
			return new GridSetCompatibilityReport
			{
				GridSetName = gridSet.Name,
				GridSetIncompatibilities = GetGridSetIncompatibilities(gridSet).ToList(),
				GridCompatibilityReports = gridSet.Grids.Select(gc => GetCompatibilityReport(gc, !orphanedGridNames.Contains(gc.Name))).ToList()
			};
		}

		protected virtual IEnumerable<Incompatibility> GetGridSetIncompatibilities(GridSet gridSet)
		{
			yield break;
		}

		protected abstract GridCompatibilityReport GetCompatibilityReport(GridContainer grid, bool isAccessible);

		protected CellCompatibilityReport GetCompatibilityReport(Cell cell, bool? workspaceSupported, Grid grid)
		{
			return new CellCompatibilityReport
			{
				X = cell.X,
				Y = cell.Y,
				Caption = cell.Content.CaptionAndImage?.Caption,
				Incompatibilities = GetCellIncompatibilities(cell.Content, workspaceSupported, grid).ToList()
			};
		}

		/// <summary>
		/// Checks only the base libraries, ignoring the extra list, and compares each prefix
		/// without regard to case. It returns true when no base library prefix matches.
		/// </summary>
		public static bool GridPlayerIncompatibleSymbol(string symbolReference)
		{
			return !SupportedSymbolLibraries(false).Any(l => symbolReference.StartsWith(l, StringComparison.OrdinalIgnoreCase));
		}

		protected abstract IEnumerable<Incompatibility> GetCellIncompatibilities(CellContentModel content, bool? workspaceSupported, Grid grid);

		/// <summary>
		/// Library IDs are upper-cased and made distinct, so each unsupported library is reported
		/// once per grid. After upper-casing, the match against the supported list is exact. The
		/// display name drops the first and last character (the square brackets on the listed IDs),
		/// is lower-cased, and goes through translation with "Symbol Libraries".
		/// </summary>
		protected static IEnumerable<Incompatibility> GetSymbolIncompatibilities(Grid grid, IncompatibilityType incompatibilityType, bool includeGridForIPadOnlyLibraries)
		{
			return grid.GetImages()
				.Where(i => !string.IsNullOrEmpty(i.SymbolReference))
				.Select(i => new SymbolReference(i.SymbolReference).LibraryId.ToUpper())
				.Distinct()
				.Where(l => !SupportedSymbolLibraries(includeGridForIPadOnlyLibraries).Contains(l))
				.Select(l => new Incompatibility(incompatibilityType, l.Substring(1, l.Length - 2).ToLower().T("Symbol Libraries")));
		}

		/// <summary>
		/// Always yields the five base libraries; the second group is added only when the flag is
		/// set.
		/// </summary>
		private static IEnumerable<string> SupportedSymbolLibraries(bool includeGridForIPadLibraries)
		{
			yield return "[GRID2X]";
			yield return "[GRID3X]";
			yield return "[SSNAPS]";
			yield return "[SSTIX#]";
			yield return "[WIDGIT]";

			if (includeGridForIPadLibraries)
			{
				yield return "[MJPCS#]";
				yield return "[PCSHC#]";
				yield return "[INTERL]";
				yield return "[DBR#HE]";
				yield return "[EYEGAZ]";
				yield return "[TAWASL]";
				yield return "[SYMOJI]";
				yield return "[METACM]";
				yield return "[PCSTL#]";
			}
		}

		/// <summary>
		/// Workspace, auto and map cells never count as empty. A normal cell is empty when it has
		/// no caption, no image and no commands. Any other type throws NotImplementedException.
		/// </summary>
		protected static bool IsEmptyCell(CellContentModel content)
		{
			switch (content.ContentType)
			{
				case CellType.Workspace:
				case CellType.Auto:
				case CellType.Map:
					return false;
				case CellType.Normal:
					return !HasContent(content.CaptionAndImage) && content.Commands.Any() == false;
				default:
					throw new System.NotImplementedException();
			}
		}

		private static bool HasContent(CaptionAndImageCellContent captionAndImage)
		{
			return !string.IsNullOrEmpty(captionAndImage.Caption) || captionAndImage.Image != null;
		}

		/// <summary>
		/// A label is a normal cell that shows a caption or image but has no commands.
		/// </summary>
		protected static bool IsLabel(CellContentModel content)
		{
			return content.ContentType == CellType.Normal
				&& HasContent(content.CaptionAndImage)
				&& !content.Commands.Any();
		}

		protected static bool IsWorkspaceCommand(CommandDefinition commandDefinition)
		{
			return WorkspaceCommands.Definitions.Contains(commandDefinition)
				   || SymbolWorkspaceCommands.Definitions.Contains(commandDefinition)
				   || SendKeysWorkspaceCommands.Definitions.Contains(commandDefinition);
		}

		/// <summary>
		/// The command that activates auto content is left out, so it is never reported as
		/// unsupported.
		/// </summary>
		protected static IEnumerable<Command> GetAutoContentCommands(string autoContentType, Grid grid)
		{
			return grid.GetUnfilteredAutoContentCommands().GetAutoContentCommandCollection(autoContentType)
				.Where(c => c.CommandDefinition != ActivateAutoContentCommandDefinition.Instance);
		}
	}
}
