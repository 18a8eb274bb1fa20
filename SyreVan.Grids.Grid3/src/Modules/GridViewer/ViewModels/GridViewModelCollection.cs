using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Annotations;
using SyreVan.Grids.Storage.Grid3;
using SyreVan.Grids.Storage.Grid3.Grids;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
	public class GridViewModelCollection : INotifyCollectionChanged, IDisposable
	{
		private readonly Dictionary<string, GridViewModel> _gridViewModelCache = new Dictionary<string, GridViewModel>(StringComparer.OrdinalIgnoreCase);
		private readonly Func<GridContainer, GridViewModel> _createGridViewModelCallback;
		private readonly List<GridViewModel> _removedGridViewModels;

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		public GridSet GridSet { get; }

		public GridViewModel GetGrid(string name, AccessMode accessMode = AccessMode.ReadOnly)
		{
			lock (_gridViewModelCache)
			{
				EnsureGridLoaded(name, accessMode);

				return _gridViewModelCache.ContainsKey(name) ? _gridViewModelCache[name] : null;
			}
		}

		public GridViewModelCollection(GridSet gridSet, Func<GridContainer, GridViewModel> createGridViewModelCallback)
		{
			GridSet = gridSet;
			GridSet.Grids.CollectionChanged += HandleGridsCollectionChanged;
			_createGridViewModelCallback = createGridViewModelCallback;
			_removedGridViewModels = new List<GridViewModel>();
		}



		/// <summary>
		/// Create grid for editing. This adds grid to the grid set.
		/// </summary>
		public GridViewModel Create(string name)
		{
			var gridContainer = new GridContainer(GridSet, name);
			var gridViewModel = Add(gridContainer);
			gridContainer.Grid.EnableAccessMode(AccessMode.Edit);
			return gridViewModel;
		}

		/// <summary>
		/// Copy grid to grid set.
		/// </summary>
		public GridViewModel Copy(string name, string newGridName)
		{
			return Add(GridSet.Grids[name].Copy(GridSet, newGridName));
		}

		/// <summary>
		/// Add grid models to grid set.
		/// </summary>
		public void AddRange(IEnumerable<GridContainer> grids)
		{
			foreach (var grid in grids)
				Add(grid);
		}

		/// <summary>
		/// Add grid model to grid set.
		/// </summary>
		public GridViewModel Add(GridContainer grid)
		{
			GridSet.Grids.Add(grid);
			lock (_gridViewModelCache) { return _gridViewModelCache[grid.Name]; }
		}

		public void Add(GridViewModel gridViewModel)
		{
			_removedGridViewModels.Remove(gridViewModel);

			lock (_gridViewModelCache)
			{
				_gridViewModelCache[gridViewModel.Name] = gridViewModel;
				Add(gridViewModel.Model);
			}
		}

		/// <summary>
		/// Remove grid from grid set and delete from archive.
		/// (Dangerous!) Ensure that references to grids model are not held after deleting! The model and underlying file data are deleted!
		/// </summary>
		public void Delete(string name)
		{
			EnsureGridNotLoaded(name, supportUndo: true);

			var gridContainer = GridSet.Grids.Single(g => g.Name == name);

			if (!string.IsNullOrEmpty(gridContainer.Grid.FileName))
				GridSet.ArchiveFolder.GetEntry(gridContainer.Grid.FileName)?.Delete(false);

			GridSet.Grids.Remove(gridContainer);
		}



		private void EnsureGridLoaded(string name, AccessMode accessMode)
		{
			lock (_gridViewModelCache)
			{
				if (!_gridViewModelCache.ContainsKey(name))
				{
					// NOTE: This is needed in cases like GridsRelationshipsViewModel initialising the view model collection in its constructor.
					var gridModel = GridSet.Grids[name];
					var gridViewModel = gridModel != null ? _createGridViewModelCallback(gridModel) : null;
					if (gridViewModel != null)
					{
						gridViewModel.Model.Grid.EnableAccessMode(accessMode);
						_gridViewModelCache.Add(name, gridViewModel);
					}
				}
				else
				{
					_gridViewModelCache[name].Model.Grid.EnableAccessMode(accessMode);
				}
			}
		}

		private void EnsureGridNotLoaded(string name, bool supportUndo)
		{
			lock (_gridViewModelCache)
			{
				if (_gridViewModelCache.ContainsKey(name))
				{
					if (supportUndo)
						_removedGridViewModels.Add(_gridViewModelCache[name]);

					_gridViewModelCache.Remove(name);
				}
			}
		}

		public void Unload(string name)
		{
			EnsureGridNotLoaded(name, supportUndo: true);
		}

		private void HandleGridsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			lock (_gridViewModelCache)
			{
				// View model cache gets out of date with external modifications (such as the previews code re-using
				// the GridSet object). We don't raise CollectionChanged or race conditions are encountered e.g. grids
				// being flagged as unsaved or in-use grid sessions. As a first step, we need to sync the cache first.

				// Remove
				// ReSharper disable once ArrangeMethodOrOperatorBody
				foreach (var removedGridName in _gridViewModelCache.Keys.Except(GridSet.Grids.Select(g => g.Name)).ToList())
					EnsureGridNotLoaded(removedGridName, supportUndo: true);

				// Add
				// ReSharper disable once ArrangeMethodOrOperatorBody
				foreach (var addedGridContainer in GridSet.Grids.Select(g => g.Name).Except(_gridViewModelCache.Keys).ToList())
					EnsureGridLoaded(addedGridContainer, AccessMode.None);
			}

			CollectionChanged?.Invoke(this, e);
		}

		public IEnumerable<GridViewModel> GetEnumerable(AccessMode accessMode = AccessMode.ReadOnly)
		{
			return GridSet.GridNames.Select(g => GetGrid(g, accessMode));
		}



		public void Dispose()
		{
			foreach (var viewModel in _removedGridViewModels)
				viewModel.Dispose();

			_removedGridViewModels.Clear();

			GridSet.Grids.CollectionChanged -= HandleGridsCollectionChanged;

			lock (_gridViewModelCache)
			{
				foreach (var viewModel in _gridViewModelCache.Values.Where(v => v != null).ToList())
					viewModel.Dispose();

				_gridViewModelCache.Clear();
			}
		}
	}
}
