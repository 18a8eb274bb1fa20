/*
 * Copies cells into the grid through a resize-style movement. At construction the given cells,
 * minus those with undefined or scanning content, are sent through the clipboard service and
 * pasted back as new cell models. The base ResizeCellAction gets the original cells and a
 * rectangle that holds only the X and Y change. Once cells are removed, view models are created
 * for the copies and each one is placed at its best fit inside the movement manager's bounds.
 * Copies that do not fit are disposed.
 */
using SyreVan.Common;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Framework;
using SyreVan.Grids.Storage.Grid3.Grids;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    class CopyCellsAction : ResizeCellAction
    {
        private readonly Cell[] _copiedCells;

        public CopyCellsAction(IEnumerable<CellViewModelBase> cells, int changeX, int changeY)
            : base(cells, new Int32Rect(changeX, changeY, 0, 0), false)
        {
            var clipboard = ServiceContainer.GlobalInstance.GetService<IClipboardServiceEx>();
            // The copy-and-paste round trip turns the filtered models into the Cell array that
            // later becomes new view models.
            _copiedCells = clipboard.Copy(cells.Select(c => c.Model).Where(CanCopy)).Paste<Cell>().ToArray();
        }

        protected override void AfterCellsRemoved(IEnumerable<CellViewModelBase> cells, bool isPreview)
        {
            if (_copiedCells != null && _copiedCells.Length > 0)
            {
                foreach (var cell in Target.CreateCells(_copiedCells))
                {
                    var location = CellMovementManager.GetBestFit(cell, _cellMovementManager.CellBounds);
                    // An empty rectangle means no free space could be found, so the newly created
                    // cell is disposed.
                    if (location == Int32Rect.Empty)
                    {
                        cell.Dispose();
                    }
                    else
                    {
                        var movementTracker = _cellMovementManager.Tracker;
                        // The offset is the target location minus the cell's current bounds.
                        movementTracker.MoveCell(cell, location.Minus(cell.Bounds));
                        // The cell is added only if the tracker does not already hold it, so it is
                        // never tracked twice.
                        if (!movementTracker.Cells.Contains(cell))
                        {
                            movementTracker.AddCell(cell);
                        }
                    }

                }
            }
        }

        internal static bool CanCopy(Cell c) => c.Content.ContentType != Storage.Grid3.Grids.CellType.Undefined && c.Content.ContentType != CellType.Scanning;
    }
}
