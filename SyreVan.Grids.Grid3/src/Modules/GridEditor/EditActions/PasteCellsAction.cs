/*
 * Works out in the constructor which cells to paste, using the clipboard contents and the current
 * selection. If the clipboard holds one copyable cell and several cells are selected, each
 * selected cell gets its own copy with that cell's position and span. Otherwise all clipboard
 * cells are shifted together so their top-left corner lands on the selection's top-left (or the
 * origin), and any cell outside the grid is dropped. Execute clears conflicting cells, creates and
 * places view models, and selects them; undo reverses these steps.
 */
using JetBrains.Annotations;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Modules.GridViewer.Utils;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridEditor.Services;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions;

public class PasteCellsAction : GridEditAction
{
	private readonly GridViewModel _gridViewModel;
	private readonly List<Cell> _pastedCells;
	private CellMovementManager _cellMovementManager;
	private List<Action> _undoRemoveCells;
	public List<Cell> PastedCells => _pastedCells;

	public PasteCellsAction(GridViewModel gridViewModel, [CanBeNull] IClipboardCollection clipboard, IEnumerable<CellViewModelBase> selectedCells)
	{
		_gridViewModel = gridViewModel;
		_pastedCells   = new List<Cell>();

		var            clipboardService = ServiceContainer.GlobalInstance.GetService<IClipboardServiceEx>();
		var            storageCells     = clipboard == null ? new Cell[0] : clipboard.Paste<Cell>().ToArray();

		if (storageCells.Length == 1 && CopyCellsAction.CanCopy(storageCells.Single()) && selectedCells.Count() > 1)
		{
			foreach (var selectedCell in selectedCells)
			{
				// Copying through the clipboard service and pasting back gives each selected cell
				// its own Cell instance instead of one shared instance.
				var newCell = clipboardService.Copy(storageCells).Paste<Cell>().Single();
				newCell.X          = selectedCell.Column;
				newCell.Y          = selectedCell.Row;
				newCell.ColumnSpan = selectedCell.ColumnSpan;
				newCell.RowSpan    = selectedCell.RowSpan;
				_pastedCells.Add(newCell);
			}
		} else if (storageCells.Length > 0)
		{
			var offsetPoint =  selectedCells.Any() ? new Int32Point(selectedCells.Min(x => x.Column), selectedCells.Min(x => x.Row)) : Int32Point.Zero;
			// Example: selection minimum column 3 and row 2, clipboard minimum X 5 and Y 1, gives
			// offset (2,-1), so a cell at (6,1) moves to (4,2).
			var moveOffset  = new Int32Point(storageCells.Min(x => x.X) - offsetPoint.X, storageCells.Min(x => x.Y) - offsetPoint.Y);
			foreach (var cell in storageCells)
			{
				// The cells read from the clipboard are moved in place.
				cell.X -= moveOffset.X;
				cell.Y -= moveOffset.Y;
				if (_gridViewModel.Cells.IsInsideGridBounds(new Int32Rect(cell.X, cell.Y, cell.ColumnSpan, cell.RowSpan))) _pastedCells.Add(cell);
			}
		}
	}

	public override bool IsEffective => PastedCells.Count > 0;

	protected override void OnExecute()
	{
		_undoRemoveCells = new List<Action>();
		foreach (var pastedCell in PastedCells)
		{
			// Each removal's undo callback, when one is returned, is kept so OnUndo can restore
			// the removed cells.
			GridExtensions.RemoveOtherCellsOfType(Target, null, pastedCell.Content.ContentType, pastedCell.Content.ContentSubType, out var undoAction);
			if (undoAction != null)
			{
				_undoRemoveCells.Add(undoAction);
			}
		}

		var pastedCellViewModels = _gridViewModel.CreateCells(_pastedCells);

		_cellMovementManager = new CellMovementManager(pastedCellViewModels, Int32Rect.Empty);
		_cellMovementManager.Execute();
		_gridViewModel.AutoContentPaginators.InvalidateGridAutoContentCells();
		SelectionHelper.SelectCells(_gridViewModel, c => pastedCellViewModels.Contains(c) ? CellSelectionType.Intermediate : CellSelectionType.None);
	}

	protected override void OnUndo()
	{
		// Movement is undone before the removed cells are restored.
		_cellMovementManager.Undo();
		foreach (var action in _undoRemoveCells)
		{
			action();
		}
		_gridViewModel.AutoContentPaginators.InvalidateGridAutoContentCells();
	}
}
