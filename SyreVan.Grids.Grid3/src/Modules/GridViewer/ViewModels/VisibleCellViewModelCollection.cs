/*
 * Mirrors a cell collection into an observable list and subscribes to each cell's IsVisible
 * notifications, treating each one as a prompt to make sure the cell is listed. Adds and removes
 * in the source are replayed one by one, a reset rebuilds the whole list, and any other action
 * throws. Dispose drops the subscriptions on the source and on its cells.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels
{
	public class VisibleCellViewModelCollection : ObservableCollection<CellViewModelBase>, IDisposable
	{
		private readonly CellViewModelCollection _cells;
		private readonly List<CellViewModelBase> _invisibleCells = new List<CellViewModelBase>();

		internal VisibleCellViewModelCollection(CellViewModelCollection cells)
		{
			_cells = cells;
			_cells.CollectionChanged += OnSourceCollectionChanged;
			// Replaying a reset at construction fills the list from the cells already present.
			OnSourceCollectionChanged(_cells, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Reset:
					// Handlers are detached before Clear because DetachHandlers walks the current
					// items.
					DetachHandlers();
					Clear();
					AttachHandlers();
					foreach (CellViewModelBase cell in _cells)
					{
						OnCellPropertyChanged(cell, new PropertyChangedEventArgs("IsVisible"));
					}
					break;
				case NotifyCollectionChangedAction.Add:
					foreach (object cell in e.NewItems)
					{
						((CellViewModelBase)cell).PropertyChanged += OnCellPropertyChanged;
						OnCellPropertyChanged(cell, new PropertyChangedEventArgs("IsVisible"));
					}
					break;
				case NotifyCollectionChangedAction.Remove:
					foreach (object cell in e.OldItems)
					{
						((CellViewModelBase)cell).PropertyChanged -= OnCellPropertyChanged;
						Remove((CellViewModelBase)cell);
					}
					break;
				default:
					throw new NotImplementedException();
			}
		}

		private void OnCellPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsVisible")
			{
				CellViewModelBase cell = (CellViewModelBase)sender;
				if (!cell.IsVisible)
				{
					_ = cell.Content.StyleContent.TileColor;
				}
				// Visible or not, the cell is added only if it isn't already listed, so repeated
				// notifications don't duplicate it.
				_invisibleCells.Remove(cell);
				if (!Contains(cell))
				{
					Add(cell);
				}
			}
		}

		private void AttachHandlers()
		{
			foreach (CellViewModelBase cell in _cells)
			{
				cell.PropertyChanged += OnCellPropertyChanged;
			}
		}

		private void DetachHandlers()
		{
			foreach (CellViewModelBase cell in this.Concat(_invisibleCells))
			{
				cell.PropertyChanged -= OnCellPropertyChanged;
			}
		}

		public void Dispose()
		{
			_cells.CollectionChanged -= OnSourceCollectionChanged;
			DetachHandlers();
		}
	}
}
