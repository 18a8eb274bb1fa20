/*
 * Moves cells by a row and column offset, then fills the slots the moved cells left behind with
 * the cells they displaced. The displaced cells are taken in reading order, and each one is
 * stretched to fit the block of free slots it lands in. When one word-list cell is swapped with
 * another, the word list is reordered and the two cells' styles are exchanged. Every step after
 * the base move is recorded as a closure. OnUndo runs these closures in reverse, then hands over
 * to the base undo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridEditor.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.AutoContent;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Prediction;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels.CaptionAndImage;
using SyreVan.Grids.Storage.Grid3.Grids;
using SyreVan.Common;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    internal class MoveCellsAction : ResizeCellAction
    {
        private readonly Int32Point[] _originalCellPoints;
        private readonly List<Action> _undoActions;

        /// <summary>
        /// The move reaches the base as a resize with a zero size change. Moving 2 left and 1 down
        /// gives Int32Rect(-2, 1, 0, 0).
        /// </summary>
        public MoveCellsAction(IEnumerable<CellViewModelBase> cells, int changeX, int changeY) : base(cells, new Int32Rect(changeX, changeY, 0, 0), false)
        {
            if (_cellMovementManager != null)
            {
                // These points are captured only when the base set up a movement manager, and they
                // record the slots the cells cover before the move.
                _originalCellPoints = GetCellPoints(cells).ToArray();
            }
            _undoActions = new List<Action>();
        }

        protected override void AfterCellsRemoved(IEnumerable<CellViewModelBase> cells, bool isPreview)
        {
            var cellsRemovedList = cells.ToList();
            // Each call starts a fresh undo list, so only the steps from the latest call are kept.
            _undoActions.Clear();
            // Gaps are the slots covered before the move that are no longer covered after it,
            // ordered by row then column. Except yields distinct points, so the lookups below find
            // at most one match each.
            var gaps = _originalCellPoints.Except(GetCellPoints(_cellMovementManager.Cells)).OrderBy(p => p.Y).ThenBy(p => p.X).ToList();
            foreach (var cell in cellsRemovedList.OrderBy(c => c.Row).ThenBy(c => c.Column))
            {
                // This throws if there are fewer gaps than displaced cells.
                var gap = gaps.First();
                gaps.Remove(gap);

                // Check for excess horizontally adjacent gaps
                var columnSpan = 1;
                while (columnSpan < cell.ColumnSpan)
                {
                    var adjacentColumn = gap.X + columnSpan;
                    var adjacentGap = gaps.SingleOrDefault(g => g.X == adjacentColumn && g.Y == gap.Y);
                    // When no gap matches, SingleOrDefault returns the default point, and this
                    // coordinate check is what detects it.
                    if (adjacentGap.X != adjacentColumn || adjacentGap.Y != gap.Y)
                    {
                        break;
                    }
                    gaps.Remove(adjacentGap);
                    ++columnSpan;
                }
                var rowSpan = 1;

                // Check for excess vertically adjacent gaps
                while (rowSpan < cell.RowSpan)
                {
                    // The next row down is claimed only if it has a gap under every claimed
                    // column. From gap (3,1) with columnSpan 2, both (3,2) and (4,2) must be free
                    // for rowSpan to become 2.
                    var adjacentCells = gaps.Where(g => g.X >= gap.X && g.X < gap.X + columnSpan && g.Y == gap.Y + rowSpan).ToArray();
                    if (adjacentCells.Length != columnSpan)
                    {
                        break;
                    }
                    foreach (var adjacentCell in adjacentCells)
                    {
                        gaps.Remove(adjacentCell);
                    }
                    ++rowSpan;
                }
                // Normally, there should be exactly 1 matching gap so Column and Row will be zero. However, if a cell
                // has been dragged diagonally, a column and/or row change may need to be applied.
                _cellMovementManager.Tracker.MoveCell(cell, new Int32Rect(gap.X - cell.Column, gap.Y - cell.Row, columnSpan - cell.ColumnSpan, rowSpan - cell.RowSpan));
            }

            var movedCells = _cellMovementManager.Cells.ToList();
            // If we're moving a single word list cell and replacing one word list cell, reorder the word list around
            // the new position/size of the cell
            if (movedCells.Count == 1 && movedCells[0].Content.CellType == CellType.AutoContent && movedCells[0].Content.CellSubType == "WordList"
                && cellsRemovedList.Count == 1 && cellsRemovedList[0].Content.CellType == CellType.AutoContent && cellsRemovedList[0].Content.CellSubType == "WordList")
            {
                var wordListPaginator = Target.AutoContentPaginators["WordList"];
                // Word-list cells are listed in reading order after the move, so each display
                // index is a cell's position in that order.
                var wordListCells = Target.Cells.Where(c => c.Content.CellType == CellType.AutoContent && c.Content.CellSubType == "WordList")
                    .OrderBy(c => c.Row)
                    .ThenBy(c => c.Column)
                    .ToArray();
                var destinationDisplayIndex = wordListCells.Select((item, index) => new { index, item })
                    .Single(c => c.item == cellsRemovedList[0])
                    .index;
                var sourceDisplayIndex = wordListCells.Select((item, index) => new { index, item })
                    .Single(c => c.item == movedCells[0])
                    .index;
                if (isPreview)
                {
                    // A preview only reorders the paginator view, and undo restores it by
                    // refreshing the source.
                    wordListPaginator.PreviewMoveItem(destinationDisplayIndex, sourceDisplayIndex);
                    _undoActions.Add(() => wordListPaginator.Source.Refresh());
                }
                else
                {
                    var wordListAutoContentSource = (WordListAutoContentSource)wordListPaginator.Source;
                    var movedCellContent = ((CellAutoContentCaptionAndImageContentViewModel)movedCells[0].Content.CaptionAndImageContent).Content as WordListCellContent;

                    // The underlying list is only rewritten when the moved cell holds a word-list
                    // item and the list is sorted manually.
                    if (movedCellContent != null && wordListAutoContentSource.WordList.Sorting == WordListSorting.Manual)
                    {
                        int destinationSourceIndex;
                        var removedCellNavigator = ((CellAutoContentCaptionAndImageContentViewModel)cellsRemovedList[0].Content.CaptionAndImageContent).Content;
                        if (removedCellNavigator.IsAutoContentNavigator)
                        {
                            // When the target cell was a navigator, the destination is the
                            // absolute item index of the last word-list cell. It wraps to 0 if
                            // that index lies past the end of the list.
                            destinationSourceIndex = wordListPaginator.GetAbsoluteItemIndex(wordListCells.Count() - 1);
                            if (destinationSourceIndex >= wordListAutoContentSource.WordList.Items.Count)
                            {
                                destinationSourceIndex = 0;
                            }
                        }
                        else if (removedCellNavigator is EmptyCellContent)
                        {
                            // This index is taken before the removal below, so the insert appends
                            // the item. With 5 items, the index is 4; after removal 4 items
                            // remain, and inserting at 4 puts the item last.
                            destinationSourceIndex = wordListAutoContentSource.WordList.Items.Count() - 1;
                        }
                        else
                        {
                            // This index is also taken before removal. Moving A onto C in A B C D
                            // removes A, giving B C D, then inserts at 2, giving B C A D.
                            destinationSourceIndex = wordListAutoContentSource.WordList.Items.IndexOf(((WordListCellContent)removedCellNavigator).Model);
                        }

                        var sourceIndexInWordList = wordListAutoContentSource.WordList.Items.IndexOf(movedCellContent.Model);
                        // Change events are held back during the remove and insert, and a single
                        // invalidation follows below.
                        using (wordListAutoContentSource.SuppressAutoContentChangedEvents())
                        {
                            var item = movedCellContent.Model;
                            wordListAutoContentSource.WordList.Items.Remove(item);
                            // The undo steps are added in pairs so that, run in reverse, the item
                            // is first removed from its new place and then put back at its
                            // original index.
                            _undoActions.Add(() => wordListAutoContentSource.WordList.Items.Insert(sourceIndexInWordList, item));
                            wordListAutoContentSource.WordList.Items.Insert(destinationSourceIndex, item);
                            _undoActions.Add(() => wordListAutoContentSource.WordList.Items.Remove(item));
                        }
                    }
                    Target.AutoContentPaginators.InvalidateGridAutoContentCells(wordListPaginator.AutoContentType);
                }
                // Swap selected style of cells
                var sourceCellStyle = movedCells[0].Content.StyleContent;
                var destinationCellStyle = cellsRemovedList[0].Content.StyleContent;
                movedCells[0].Content.StyleContent = destinationCellStyle;
                movedCells[0].Model.Content.Style = destinationCellStyle.Model;
                cellsRemovedList[0].Content.StyleContent = sourceCellStyle;
                cellsRemovedList[0].Model.Content.Style = sourceCellStyle.Model;
                _undoActions.Add(() =>
                {
                    movedCells[0].Content.StyleContent = sourceCellStyle;
                    movedCells[0].Model.Content.Style = sourceCellStyle.Model;
                    cellsRemovedList[0].Content.StyleContent = destinationCellStyle;
                    cellsRemovedList[0].Model.Content.Style = destinationCellStyle.Model;
                });
            }
        }

        private IEnumerable<Int32Point> GetCellPoints(IEnumerable<CellViewModelBase> cells)
        {
            // Each cell of the movement manager expands into one point per slot it covers. A cell
            // at column 2, row 1 spanning 2x1 gives (2,1) and (3,1).
            return _cellMovementManager.Cells.SelectMany(c => Enumerable.Range(c.Column, c.ColumnSpan).SelectMany(x => Enumerable.Range(c.Row, c.RowSpan).Select(y => new Int32Point(x, y)))).ToList();
        }

        protected override void OnUndo()
        {
            // The explicit type argument calls LINQ's Reverse, which returns a reversed sequence,
            // rather than List.Reverse, which reorders the list in place. The last change is
            // undone first.
            foreach (var action in _undoActions.Reverse<Action>())
            {
                action();
            }
            // The base undo runs only after the word-list and style changes have been reverted.
            base.OnUndo();
        }
    }
}
