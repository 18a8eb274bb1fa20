/*
 * Changes a cell's CellVisibility and restores the value captured in the constructor on undo. The
 * action is effective only when the old and new visibilities differ.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels.CellContentViewModels;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class ChangeCellVisibilityEditAction : GridEditAction
    {
        private readonly CellViewModelBase _cell;
        private readonly CellVisibility _newCellVisibility;
        private readonly CellVisibility _oldCellVisibility;
        
        public ChangeCellVisibilityEditAction(CellViewModelBase cell, CellVisibility cellVisibility)
        {
            _cell = cell;
            _oldCellVisibility = cell.CellVisibility; 
            _newCellVisibility = cellVisibility;

        }

        protected override void OnExecute() => _cell.CellVisibility = _newCellVisibility;

        protected override void OnUndo() => _cell.CellVisibility = _oldCellVisibility;

        public override bool IsEffective => _oldCellVisibility != _newCellVisibility;
    }
}
