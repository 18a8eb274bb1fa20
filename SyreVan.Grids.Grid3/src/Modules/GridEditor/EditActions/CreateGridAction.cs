/*
 * Adds a new grid by running the fabricator from a new-grid result against the grid collection,
 * then optionally navigates to it. Undo deletes the grid by the NewName captured at construction,
 * so the fabricator must create the grid under that name. It then navigates back to the Target
 * grid.
 */
using System;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
    public class CreateGridAction : GridSetEditAction
    {
        private readonly GridViewModelCollection _grids;
        private readonly Action<GridViewModelCollection> _fabricator;
        private readonly Action<string> _goToGrid;
        private string _gridName;

        public CreateGridAction(GridBrowserNewGridResult result, GridViewModelCollection grids, Action<string> goToGrid = null)
        {
            _grids = grids;
            _fabricator = result.Fabricator;
            _goToGrid = goToGrid;
            _gridName = result.NewName;
        }

        protected override void OnExecute()
        {
            _fabricator(_grids);
            _goToGrid?.Invoke(_gridName);
        }

        protected override void OnUndo()
        {
            _grids.Delete(_gridName);
            _goToGrid?.Invoke(Target.Name);
        }
    }
}
