/*
 * Builds a new grid modelled on a template and resizes grids by applying editor edit actions one
 * at a time. CreateGrid sizes the grid and clears cell selection. It then places a jump-back
 * command in the first cell and copies background colour, computer control and alignment from the
 * template. Every change goes through TryExecute, which skips any action that reports itself not
 * effective.
 */
using SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Grids.Storage.PlugIns.Actions;
using SyreVan.Grids.Storage.PlugIns.Definitions;
using SyreVan.Grids.Storage.PlugIns.Navigation;
using System;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.Services
{
    public static class GridTemplateFactory
    {
        public static GridViewModel CreateGrid(GridViewModelCollection grids, string name, Grid template)
        {
            var grid = grids.Create(name);

            SetRowsAndColumns(grid, template.RowDefinitions.Count, template.ColumnDefinitions.Count);

            // The cast throws InvalidCastException if the collection creates a cell that is not an
            // EditableCellViewModel.
            foreach (var cell in grid.Cells)
            {
                ((EditableCellViewModel) cell).IsSelected = CellSelectionType.None;
            }

            TryExecute(new CreateActionCellAction(grid.Cells[0, 0], new Storage.Grid3.Common.Command(JumpBackCommandDefinition.Instance)), grid);
            // A template that has a background image gets a plain white background instead of its
            // own colour.
            TryExecute(new ChangeSettingAction<SyreVan.Common.Color>(() => SyreVan.Common.Colors.White, v => grid.Background = new SolidColorGridBackground(v), template.BackgroundImage != null ? SyreVan.Common.Colors.White : template.BackgroundColour, grid.Name), grid);
            TryExecute(new ChangeSettingAction<bool>(() => grid.IsComputerControl, v => grid.IsComputerControl = v, template.ComputerControl, grid.Name), grid);
            TryExecute(new ChangeSettingAction<HorizontalAlignment>(() => grid.HorizontalAlignment, v => grid.HorizontalAlignment = v, template.HorizontalAlignment, grid.Name), grid);
            TryExecute(new ChangeSettingAction<VerticalAlignment>(() => grid.VerticalAlignment, v => grid.VerticalAlignment = v, template.VerticalAlignment, grid.Name), grid);

            return grid;
        }

        /// <summary>
        /// Shrinks before growing: surplus columns and then rows are deleted from the end, then
        /// missing columns and rows are inserted after the last one. For a grid with 3 rows and 4
        /// columns set to 2 rows and 5 columns, row index 2 is deleted and one column is inserted
        /// after column index 3.
        /// </summary>
        public static void SetRowsAndColumns(GridViewModel grid, int rows, int columns)
        {
            while (grid.Cells.ColumnCount > columns)
            {
                TryExecute(new DeleteColumnAction(grid.Cells.ColumnCount - 1), grid);
            }

            while (grid.Cells.RowCount > rows)
            {
                TryExecute(new DeleteRowAction(grid.Cells.RowCount - 1), grid);
            }

            while (grid.Cells.ColumnCount < columns)
            {
                // The insert is anchored on the cell at the last column index, so the grid must
                // already have at least one row and one column.
                TryExecute(new InsertColumnAction(
                        InsertRowColumnPosition.After,
                        [grid.Cells[grid.Cells.ColumnCount - 1, 0]]
                    ),
                    grid
                );
            }

            while (grid.Cells.RowCount < rows)
            {
                TryExecute(new InsertRowAction(
                        InsertRowColumnPosition.After,
                        [grid.Cells[0, grid.Cells.RowCount - 1]]
                    ),
                    grid
                );
            }
        }

        /// <summary>
        /// Returns whether the action ran; the callers in this class ignore the result.
        /// </summary>
        private static bool TryExecute(GridEditAction editAction, GridViewModel grid)
        {
            if (!editAction.IsEffective)
            {
                return false;
            }

            editAction.Execute(grid);

            return true;
        }
    }
}
