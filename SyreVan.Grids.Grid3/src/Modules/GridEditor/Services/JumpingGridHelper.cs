/*
 * Finds which grids jump to a given grid, and after cells are deleted offers to delete grids that
 * nothing else jumps to any more. The public prompt method collects grids reachable through jump
 * commands from the deleted cells, recursing through each found grid's cells. It then spares any
 * grid that remaining cells still reach. The user's answer either adds delete actions to the
 * caller's edit action group or clears that group.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.Services {
	public static class JumpingGridHelper {

		/// <summary>
		/// The given grid itself is excluded. A keyboard grid also counts as jumped to by any grid
		/// holding a jump-to-keyboard command, whatever its parameters.
		/// </summary>
		public static IEnumerable<GridViewModel> GetGridsThatJumpTo(GridViewModel gridViewModel, AccessMode accessMode) {
			string keyboardCommandID = JumpToKeyboardGridCommandDefinition.Instance.ID;
			return gridViewModel.GridSet.Grids.GetEnumerable(accessMode).Except(new[] { gridViewModel })
				.Where(g => GetJumpTargets(g.Model.Grid.GetCommands(null)).Contains(gridViewModel.Name) || (gridViewModel.IsKeyboardGrid && g.Model.Grid.GetCommands(null).Any(c => c.CommandDefinition.ID == keyboardCommandID)));
		}

		/// <summary>
		/// Matches the definition by reference against the singleton instance and yields the grid
		/// name stored in each matching command's parameters.
		/// </summary>
		private static IEnumerable<string> GetJumpTargets(IEnumerable<Command> commands) {
			return commands.Where(c => c.CommandDefinition == JumpToGridCommandDefinition.Instance).Select(c => JumpToGridCommandDefinition.GetGridName(c.Parameters));
		}

		public static async Task PromptDeleteOrphanedGrids(IEnumerable<CellViewModelBase> cellsToDelete, GridSetViewModel gridSet, GridEditActionGroup group, IEnumerable<Cell> replacementCells = null) {
			List<GridViewModel> gridsToDelete = new List<GridViewModel>();
			// Grids never offered for deletion: targets of the replacement cells' jumps, the home
			// grid, and the grids that own the deleted cells.
			List<GridViewModel> gridsToIgnore = GetJumpTargets((replacementCells ?? Enumerable.Empty<Cell>()).SelectMany(c => c.Content.Commands ?? Enumerable.Empty<Command>())).Concat(new[] {gridSet.HomeGridName}).Distinct().Select(g => gridSet.Grids.GetGrid(g)).Concat(cellsToDelete.Select(c => c.Grid)).Distinct().ToList();
			GetJumpedToGridsInternal(cellsToDelete, gridSet, gridsToDelete, gridsToIgnore, Enumerable.Empty<CellViewModelBase>());

			if (gridsToDelete.Count == 0)
				return;

			// Every cell outside the candidate grids, minus the deleted ones, may still keep a
			// candidate alive.
			IEnumerable<CellViewModelBase> remainingCells = gridSet.Grids.GetEnumerable(AccessMode.Read).Except(gridsToDelete).SelectMany(g => g.Cells).Except(cellsToDelete);

			List<GridViewModel> keepList = new List<GridViewModel>();
			// The deleted cells are passed as cells to ignore, so they are also skipped in the
			// grids reached during the recursion.
			GetJumpedToGridsInternal(remainingCells, gridSet, keepList, Enumerable.Empty<GridViewModel>(), cellsToDelete);

			// A candidate survives only if nothing outside the deleted cells and the candidate
			// grids reaches it.
			gridsToDelete = gridsToDelete.Except(keepList).ToList();

			if (gridsToDelete.Count == 0)
				return;

			string[] gridNamesToDelete = gridsToDelete.Select(g => g.Name).OrderBy(g => g).ToArray();

			string prompt;

			const int MAX = 10;
			if (gridNamesToDelete.Length == 1) {
				prompt = string.Format(StringTranslator.T("There are no other jumps to {0}.", "Grid Editor Prompts"), gridNamesToDelete[0]);
				prompt += Environment.NewLine + Environment.NewLine + StringTranslator.T("Would you like to delete this grid?", "Grid Editor Prompts");
			} else if (gridNamesToDelete.Length > MAX) {
				// With 12 names, the first 9 are listed and 12 + 1 - 10 = 3 are reported as more.
				string firstFew = gridNamesToDelete.Take(MAX - 1).Aggregate((a, b) => a + ", " + b);
				prompt = string.Format(StringTranslator.T("There are no other jumps to {0} and {1} more grids.", "Grid Editor Prompts"), firstFew, gridNamesToDelete.Length + 1 - MAX);
				prompt += Environment.NewLine + Environment.NewLine + StringTranslator.T("Would you like to delete these grids?", "Grid Editor Prompts");
			} else {
				// With three names A, B and C, this produces "A, B" and the last name fills {1},
				// giving "A, B or C".
				string firstNames = gridNamesToDelete.Take(gridNamesToDelete.Length - 1).Aggregate((a, b) => a + ", " + b);
				prompt = string.Format(StringTranslator.T("There are no other jumps to {0} or {1}.", "Grid Editor Prompts"), firstNames, gridNamesToDelete.Last());
				prompt += Environment.NewLine + Environment.NewLine + StringTranslator.T("Would you like to delete these grids?", "Grid Editor Prompts");
			}

			PlatformMessageBoxResult result = await MessageBoxUtility.ShowAsync(prompt, StringTranslator.T("Orphaned Grids", "Grid Editor Prompts"), PlatformMessageBoxButton.YesNoCancel);

			switch (result) {
				case PlatformMessageBoxResult.Yes:
					foreach (GridViewModel grid in gridsToDelete)
						group.Add(new DeleteGridAction(gridSet, grid));
					break;
				case PlatformMessageBoxResult.Cancel:
					// Cancel empties the whole group, not only the grid deletions, while No leaves
					// the group unchanged.
					group.Clear();
					break;
				case PlatformMessageBoxResult.No:
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Collects grids into the list depth first. The list is both the result and the visited
		/// set: each grid found is added before its own cells are searched.
		/// </summary>
		private static void GetJumpedToGridsInternal(IEnumerable<CellViewModelBase> cells, GridSetViewModel gridSetViewModel, List<GridViewModel> grids, IEnumerable<GridViewModel> gridsToIgnore, IEnumerable<CellViewModelBase> cellsToIgnore) {
			// get the non-null grids from the jump commands of all the cells, excluding any of the grids to ignore
			foreach (GridViewModel grid in GetJumpTargets(cells.Except(cellsToIgnore).GroupBy(c => c.Grid).SelectMany(g => g.Key.Model.Grid.GetCommands(g.Select(c => c.Model)))).Select(g => gridSetViewModel.Grids.GetGrid(g)).Where(g => g != null).Distinct().Except(gridsToIgnore).Except(grids)) {
				grids.Add(grid);
				GetJumpedToGridsInternal(grid.Cells, gridSetViewModel, grids, gridsToIgnore, cellsToIgnore);
			}
		}
	}
}
