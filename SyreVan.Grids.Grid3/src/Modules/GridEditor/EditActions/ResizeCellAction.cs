/*
 * Undoable resize of a set of cells that hands the move and its reversal to a CellMovementManager.
 * Auto-content cells are invalidated after a real execute or undo, but not after a preview. An
 * empty change rectangle leaves the manager null, and IsEffective then reports false. Cells
 * removed during a move go to the overridable AfterCellsRemoved together with a flag saying
 * whether the run was a preview.
 */
using System.Collections.Generic;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    internal class ResizeCellAction : GridEditAction
    {
        protected readonly CellMovementManager _cellMovementManager;
        private bool _isPreview;

        public ResizeCellAction(
            IEnumerable<CellViewModelBase> cells,
            Int32Rect change,
            bool displayOnly = false)
        {
            if (change.IsEmpty)
            {
                // No manager is created or subscribed here, so IsEffective is false for this
                // action.
                return;
            }

            _cellMovementManager = new CellMovementManager(cells, change, displayOnly);
            _cellMovementManager.AfterCellsRemoved += HandleCellsRemoved;
        }

        protected override void OnExecute()
        {
            // The flag is set before Execute so that any removal notice raised while the move runs
            // reports whether it was a preview.
            _isPreview = false;
            _cellMovementManager.Execute();

            Target.AutoContentPaginators.InvalidateGridAutoContentCells();
        }

        protected override void OnExecutePreview()
        {
            // A preview skips the auto-content invalidation that OnExecute performs.
            _isPreview = true;

            _cellMovementManager.Execute();
        }

        protected override void OnUndo()
        {
            _cellMovementManager.Undo();

            Target.AutoContentPaginators.InvalidateGridAutoContentCells();
        }

        private void HandleCellsRemoved(object sender, IEnumerable<CellViewModelBase> cells)
        {
            this.AfterCellsRemoved(cells, _isPreview);
        }

        /// <summary>
        /// Hook for subclasses; the default does nothing.
        /// </summary>
        protected virtual void AfterCellsRemoved(IEnumerable<CellViewModelBase> cells, bool isPreview)
        {
        }

        public override bool IsEffective => _cellMovementManager != null;
    }
}
