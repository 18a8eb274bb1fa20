/*
 * Clears the other cells on a grid that hold the same kind of single-instance content as a given
 * cell, and returns an undo action that puts their content back. Only Arbitrary and Special cell
 * types are handled. Special cells are cleared only when their subtype matches, while any
 * Arbitrary cell is cleared whatever its subtype. The grid's computer-control flag is read before
 * any change so that undo can restore it.
 */
using System;
using System.Linq;

using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using System.Collections.Generic;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.Utils
{
    public static class GridExtensions
    {
        public static void RemoveOtherCellsOfType(this IGridViewModel grid, CellViewModelBase instance, CellType cellType, string cellSubType, out Action? undoAction)
        {
            var wasComputerControl = grid.IsComputerControl;
            undoAction = null;

            if (cellType != CellType.Arbitrary && cellType != CellType.Special)
            {
                return;
            }

            // When the special-cell info allows several cells of this kind, nothing is removed;
            // null info compares unequal to false, so removal goes ahead.
            if (GridApp.GetSpecialCellInfo(cellType, cellSubType)?.ThereCanOnlyBeOne == false)
            {
                return;
            }

            // ToDictionary runs eagerly and records each cell's content before ResetContent runs
            // below, so undo restores the original content objects.
            var removedCells = grid.Cells
                .Where(x => x != instance && x.Content.CellType == cellType)
                .Where(x => x.Content.CellSubType == cellSubType || cellType == CellType.Arbitrary)
                .Select(x => x)
                .ToDictionary(x => x, x => x.Content);

            var removedCellsDictionary = new Dictionary<CellViewModelBase, Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CellContentViewModel>();
            foreach (var key in removedCells.Keys)
            {
                key.ResetContent();
                removedCellsDictionary.Add(key, removedCells[key]);
            }

            if (cellType == CellType.Arbitrary)
            {
                // For Arbitrary cells the flag follows the new cell's subtype, and it is true only
                // for ComputerControl.
                grid.IsComputerControl = cellSubType == "ComputerControl";
            }

            undoAction = () =>
            {
                foreach (var kvp in removedCellsDictionary)
                {
                    kvp.Key.Content = kvp.Value;
                }
                grid.IsComputerControl = wasComputerControl;
            };
        }
    }
}
