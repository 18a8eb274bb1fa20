/*
 * Deletes a grid from the grid set and can restore it. The container, view model, grid and file
 * name are all captured at construction, and undo uses them to re-add the grid. If the deleted
 * grid is the current target, execution navigates to the home target.
 */
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Storage.Common;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridEditor.EditActions
{
	public class DeleteGridAction : GridEditAction
	{
		private readonly GridSetViewModel _gridSetViewModel;

		private readonly GridContainer _gridContainer;
		private readonly GridViewModel _gridViewModel;

		private readonly Grid _grid;
		private readonly string _gridFilename;

		public DeleteGridAction(GridSetViewModel gridSetViewModel, GridViewModel grid)
		{
			_gridSetViewModel = gridSetViewModel;

			_gridContainer = grid.Model;
			// Fetched with write access now, before deletion, so undo has the same view model to
			// re-add.
			_gridViewModel = _gridSetViewModel.Grids.GetGrid(_gridContainer.Name, AccessMode.Write);
			_grid = grid.Model.Grid;
			_gridFilename = _grid.FileName;
		}

		protected override void OnExecute()
		{
			_gridSetViewModel.Grids.Delete(_gridContainer.Name);
			if (Target.Model == _gridContainer)
			{
				GridApp.Navigation.JumpToTarget(CommandEditor.SpecialJumpTarget.Home);
			}
		}

		protected override void OnUndo()
		{
			// The file is undeleted only when the archive folder is an
			// InMemoryDeletableArchiveFolder.
			if (_gridSetViewModel.StorageGridSet.ArchiveFolder is InMemoryDeletableArchiveFolder archiveFolder)
			{
				archiveFolder.Undelete(_gridFilename);
			}

			// The grid is reattached to its container before the view model is added back.
			_gridContainer.Grid = _grid;
			_gridSetViewModel.Grids.Add(_gridViewModel);
		}
	}
}
