namespace SyreVan.Grids.Grid3.Framework.ComponentModel
{
	using System;
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;
	using System.Linq;

	/// <summary>
	/// Represents a collection of <see cref="BindingGroup{T}"/> instances. 
	/// </summary>
	/// <typeparam name="T">The type of items in the collections.</typeparam>
	public sealed class BindingGroupCollection<T> : ObservableCollection<BindingGroup<T>>
	{
		/// <summary>
		/// Occurs when an item in one of the groups' <see cref="BindingGroup{T}.Items"/> collections changes.
		/// </summary>
		public event EventHandler<BindingGroupItemsChangedEventArgs<T>>? GroupItemsChanged;

		/// <inheritdoc />
		protected override void ClearItems()
		{
			foreach (var group in this)
			{
				group.Items.CollectionChanged -= OnGroupItemsCollectionChanged;
			}

			base.ClearItems();
		}

		/// <inheritdoc />
		protected override void InsertItem(int index, BindingGroup<T> item)
		{
			item.Items.CollectionChanged += OnGroupItemsCollectionChanged;

			base.InsertItem(index, item);
		}

		/// <inheritdoc />
		protected override void RemoveItem(int index)
		{
			this[index].Items.CollectionChanged -= OnGroupItemsCollectionChanged;

			base.RemoveItem(index);
		}

		/// <inheritdoc />
		protected override void SetItem(int index, BindingGroup<T> item)
		{
			this[index].Items.CollectionChanged -= OnGroupItemsCollectionChanged;

			base.SetItem(index, item);

			item.Items.CollectionChanged += OnGroupItemsCollectionChanged;
		}

		private void OnGroupItemsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
		{
			var groupItems = (ObservableCollection<T>)sender!;
			var group = this.First(x => x.Items.Equals(groupItems));

			GroupItemsChanged?.Invoke(this, new BindingGroupItemsChangedEventArgs<T>(group, e));
		}
	}
}
