using SyreVan.Grids.Grid3.Framework.Locales;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.Services
{
    /// <summary>
    /// Provides functions for editing and querying the selection state of cells.
    /// </summary>
    public static class SelectionHelper
    {
        /// <summary>
        /// Determines the selected cell to use as the origin.
        /// </summary>
        /// <param name="selectionType">A definition of the primary selection.</param>
        /// <returns>The cell that is selected as primary.</returns>
        public static EditableCellViewModel GetSelectedCell(IEnumerable<EditableCellViewModel> cells, CellSelectionType selectionType)
        {
            if (selectionType == CellSelectionType.Focus)
            {
                return cells.LastOrDefault(c => c.IsSelected == selectionType) ?? cells.LastOrDefault(c => c.IsSelected != CellSelectionType.None);
            }

            return cells.FirstOrDefault(c => c.IsSelected == selectionType) ?? cells.FirstOrDefault(c => c.IsSelected != CellSelectionType.None);
        }

        /// <summary>
        /// Changes the selection to the given cell.
        /// </summary>
        /// <param name="grid">The grid containing the cells.</param>
        /// <param name="itemToSelect">The cell to now be selected.</param>
        public static void ChangeSelection(this IGridViewModel grid, EditableCellViewModel itemToSelect)
        {
            using (((EditableGridViewModel)grid).Editor?.GetSelectionChangedSuppressionToken(true))
            {
                if (itemToSelect is not null)
                {
                    itemToSelect.IsSelected = CellSelectionType.Origin;
                }

                foreach (EditableCellViewModel item in grid.Cells.Cast<EditableCellViewModel>().Where(x => x.IsSelected != CellSelectionType.None && x != itemToSelect).ToList())
                {
                    item.IsSelected = CellSelectionType.None;
                }
            }
        }

        /// <summary>
        /// Changes the selection by removing all selected cells except the given cell.
        /// </summary>
        /// <param name="grid">The grid containing the cells.</param>
        /// <param name="selectedItem">The cell to not be deselected.</param>
        public static void DeselectOtherCells(this IGridViewModel grid, EditableCellViewModel selectedItem)
        {
            using (((EditableGridViewModel)grid).Editor?.GetSelectionChangedSuppressionToken(true))
            {
                foreach (EditableCellViewModel item in grid.Cells.Cast<EditableCellViewModel>().Where(x => x.IsSelected != CellSelectionType.None && x != selectedItem).ToList())
                {
                    item.IsSelected = CellSelectionType.None;
                }
            }
        }

        /// <summary>
        /// Changes the selection by adding all cells within the area between the first cell and the given cell as being selected. Intersecting cells will
        /// be deselected.
        /// </summary>
        /// <param name="grid">The grid containing the cells.</param>
        /// <param name="itemToSelect">The last cell to be selected.</param>
        public static void ExtendSelection(this IGridViewModel grid, EditableCellViewModel itemToSelect)
        {
            if (itemToSelect is null)
            {
                return;
            }

            using (((EditableGridViewModel)grid).Editor?.GetSelectionChangedSuppressionToken(true))
            {
                List<EditableCellViewModel> cells = grid.Cells.Cast<EditableCellViewModel>().ToList();

                EditableCellViewModel origin = GetSelectedCell(cells, CellSelectionType.Origin);

                if (origin is null)
                {
                    itemToSelect.IsSelected = CellSelectionType.Origin;
                    return;
                }

                if (origin != itemToSelect)
                {
                    itemToSelect.IsSelected = CellSelectionType.Focus;
                }

                foreach (EditableCellViewModel item in cells.Where(c => c != origin && c != itemToSelect))
                {
                    item.IsSelected = item.Column <= Math.Max(origin.LastColumn, itemToSelect.LastColumn)
                                      && item.LastColumn >= Math.Min(origin.Column, itemToSelect.Column)
                                      && item.Row <= Math.Max(origin.LastRow, itemToSelect.LastRow)
                                      && item.LastRow >= Math.Min(origin.Row, itemToSelect.Row) ?
                        CellSelectionType.Intermediate :
                        CellSelectionType.None;
                }
            }
        }

        /// <summary>
        /// Extends or moves the selection from the last selected cell and selects a cell a certain number of rows and columns from this position, relative
        /// to the globally current flow direction.
        /// </summary>
        /// <param name="grid">The grid containing the cells.</param>
        /// <param name="horizontalMovement">The number of columns to move to select horizontally.</param>
        /// <param name="verticalMovement">The number of rows to move to select vertically.</param>
        /// <param name="isShiftPressed">Whether to extend or move the selection to the newly selected cell</param>
        public static void SelectNextCell(this IGridViewModel grid, int horizontalMovement, int verticalMovement, bool isShiftPressed)
        {
            List<EditableCellViewModel> cells = grid.Cells.Cast<EditableCellViewModel>().ToList();

            EditableCellViewModel origin = GetSelectedCell(cells, CellSelectionType.Origin);
            EditableCellViewModel focus = GetSelectedCell(cells, CellSelectionType.Focus);
            if (focus is not null)
            {
                if (ServiceContainer.GlobalInstance.GetService<ILocaleService>().GetFlowDirection(grid.GridSet.Settings.Language) == SyreVan.Drawing.PlatformFlowDirection.RightToLeft)
                {
                    horizontalMovement *= -1;
                }

                int column = SelectNextCellColumn(focus.Column, focus.LastColumn, horizontalMovement, origin is null ? focus.Column : origin.Column);
                int row = SelectNextCellColumn(focus.Row, focus.LastRow, verticalMovement, focus is null ? focus.Row : origin.Row);

                EditableCellViewModel newSelection = (EditableCellViewModel)grid.Cells.HitTest(column, row);

                if (newSelection is not null)
                {
                    if (isShiftPressed)
                    {
                        grid.ExtendSelection(newSelection);
                    }
                    else
                    {
                        grid.ChangeSelection(newSelection);
                    }
                }
            }
        }

        private static int SelectNextCellColumn(int column, int lastColumn, int movement, int originColumn)
        {
            return movement > 0 || movement == 0 && originColumn < column ? lastColumn + movement : column + movement;
        }

        /// <summary>
        /// Sets the IsSelected property to the specified value on all cells in the given grid.
        /// </summary>
        /// <param name="grid">The grid containing the cells.</param>
        /// <param name="select">Whether to select or deselect the cells.</param>
        public static void SelectAllCells(this IGridViewModel grid, CellSelectionType select)
        {
            grid.SelectCells(x => select);
        }

        /// <summary>
        /// Sets the IsSelected property for each cell in the given grid to the selection type returned by the given function.
        /// </summary>
        /// <param name="grid">The grid containing the cells.</param>
        /// <param name="selector">Returns the selection type for a given cell.</param>
        public static void SelectCells(this IGridViewModel grid, Func<EditableCellViewModel, CellSelectionType> selector)
        {
            if (grid is not EditableGridViewModel editableGrid)
            {
                return;
            }

            using (editableGrid.Editor?.GetSelectionChangedSuppressionToken(true))
            {
                foreach (EditableCellViewModel item in grid.Cells.Cast<EditableCellViewModel>().ToList())
                {
                    item.IsSelected = selector(item);
                }
            }
        }

        public static void ExtendAutoContentSelection(this GridEditorViewModelBase editor)
        {
            if (Storage.PlatformUtility.PlatformType == Storage.PlatformType.Blind)
            {
                return;
            }

            string autoContentType = editor.SelectedAutoContentType;
            if (autoContentType is not null)
            {
                SelectCells(editor.Grid, c => c.Content.CellType == Storage.Grid3.Grids.CellType.AutoContent && c.Content.CellSubType == autoContentType ? CellSelectionType.Intermediate : CellSelectionType.None);
            }
        }
    }
}
