namespace SyreVan.Grids.Grid3.Framework.ComponentModel
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;

	/// <summary>
	/// Provides a collection view on a source collection that is a <see cref="IList"/>.
	/// This view supports both filtering and sorting the items, but adding/removing items will also 
	/// add/remove items from the <see cref="BindingCollectionView{TSourceCollection,T}.SortedFilteredItems"/> property.
	/// This view also supports multiple selection of items via the <see cref="SelectedItems"/> collection.
	/// </summary>
	public sealed class BindingMultiSelectCollectionView<TSourceCollection, T> :
		BindingListCollectionView<TSourceCollection, T>,
		IBindingMultiSelectCollectionView<T> 
		where TSourceCollection : INotifyCollectionChanged, IReadOnlyList<T>
		where T : class
	{
		/// <inheritdoc/>
		public ObservableCollection<T> SelectedItems { get; }

		/// <summary>
		/// Initializes a new instance of the <see cref="BindingMultiSelectCollectionView{TSourceCollection,T}"/> class.
		/// </summary>
		/// <param name="source">The source collection to display.</param>
		public BindingMultiSelectCollectionView(TSourceCollection source)
			: base(source)
		{
			SelectedItems = new ObservableCollection<T>();
		}

		/// <inheritdoc/>
		public override void MoveCurrentTo(T item)
		{
			base.MoveCurrentTo(item);

			SelectedItems.Clear();
			SelectedItems.Add(item);
		}

		/// <inheritdoc />
		protected override void OnItemRemoved(T item)
		{
			if (SelectedItems.Contains(item))
			{
				SelectedItems.Remove(item);
			}
		}

		/// <inheritdoc />
		protected override void OnReset() =>
			SelectedItems?.Clear();
	}
}
