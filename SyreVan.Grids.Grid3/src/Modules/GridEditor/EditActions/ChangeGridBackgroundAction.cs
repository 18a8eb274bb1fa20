/*
 * Replaces a grid view model's background as an undoable edit. The background is captured when the
 * action is constructed, so undo returns to the background the grid had at that moment.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class ChangeGridBackgroundAction : GridEditAction
    {
        private readonly GridViewModel _grid;
        private readonly GridBackground _originalBackground;
        private readonly GridBackground _newBackground;

        public ChangeGridBackgroundAction(GridViewModel grid, GridBackground background)
        {
            _grid = grid;
            _originalBackground = grid.Background;
            _newBackground = background;
        }

        protected override void OnExecute()
        {
            _grid.Background = _newBackground;
        }

        protected override void OnUndo()
        {
            _grid.Background = _originalBackground;
        }

        /// <summary>
        /// Reports no effect when the new background equals the captured one, for example when the
        /// background the grid already has is chosen again.
        /// </summary>
        public override bool IsEffective => !_originalBackground.Equals(_newBackground);
    }
}
