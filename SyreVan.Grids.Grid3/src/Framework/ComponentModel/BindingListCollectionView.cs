namespace SyreVan.Grids.Grid3.Framework.ComponentModel
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Linq.Expressions;

	using Util;

	/// <summary>
	/// Provides a collection view on a source collection that is a <see cref="IList"/>.
	/// This view supports both filtering and sorting the items, but adding/removing items will also 
	/// add/remove items from the <see cref="BindingCollectionView{TSourceCollection,T}.SortedFilteredItems"/> property.
	/// </summary>
	public class BindingListCollectionView<TSourceCollection, T> : 
		BindingCollectionView<TSourceCollection, T>, 
		IBindingListCollectionView<T> 
		where TSourceCollection : INotifyCollectionChanged, IReadOnlyList<T>
		where T : class
	{
		private readonly List<string> _sortPropertyNames;

		/// <summary>
		/// Gets or sets a custom comparer that provides the sorting of items, or <see langword="null"/>
		/// if default sorting (according to sort descriptions) should be used.
		/// </summary>
		public IComparer? CustomSort { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether sorting should be re-evaluated (and therefore reordered)
		/// automatically when item properties change.
		/// </summary>
		public bool? IsLiveSorting { get; set; }

		/// <inheritdoc/>
		protected override bool IsSorting => base.IsSorting || CustomSort != null;

		/// <summary>
		/// Initializes a new instance of the <see cref="BindingListCollectionView{TSourceCollection,T}"/> class.
		/// </summary>
		/// <param name="source">The source collection to display.</param>
		public BindingListCollectionView(TSourceCollection source)
			: base(source)
		{
			_sortPropertyNames = new List<string>();
		}

		/// <inheritdoc />
		protected override int CompareItems(T left, T right)
		{
			if (CustomSort == null)
			{
				return base.CompareItems(left, right);
			}

			return CustomSort.Compare(left, right);
		}

		/// <inheritdoc/>
		protected override void OnItemAdded(T item)
		{
			if (item is INotifyPropertyChanged notifyItem)
			{
				notifyItem.PropertyChanged += OnItemPropertyChanged;
			}
		}

		/// <inheritdoc/>
		protected override void OnItemRemoved(T item)
		{
			if (item is INotifyPropertyChanged notifyItem)
			{
				notifyItem.PropertyChanged -= OnItemPropertyChanged;
			}
		}

		private void OnItemPropertyChanged(object? sender, PropertyChangedEventArgs e)
		{
			if (IsGrouping)
			{
				// we only support live grouping with groups of unsorted items, because trying to maintain a sort order
				// while items move between groups when their grouping properties change is much more complicated
				return;
			}

			if (IsLiveSorting == true && _sortPropertyNames.Contains(e.PropertyName))
			{
				// if this item has a property that affects the sorting of the collection, and live sorting is enabled, 
				// reposition the item within the collection

				var item = (T)sender!;
				var index = SortedFilteredItems.IndexOf(item);

				// locate the new position of the changed item
				var newIndex = 0;
				for (var i = 0; i < SortedFilteredItems.Count; ++i)
				{
					if (i != index)
					{
						if (CompareItems(item, SortedFilteredItems[i]) < 0)
						{
							break;
						}

						++newIndex;
					}
				}

				SortedFilteredItems.Move(index, newIndex);
			}
		}

		/// <inheritdoc />
		public override void AddSortDescription<TProperty>(
			Expression<Func<T, TProperty>> property)
		{
			base.AddSortDescription(property);
			_sortPropertyNames.Add(ExpressionUtility.GetPropertyName(property));
		}

		/// <inheritdoc />
		public override void AddSortDescription<TOverride, TProperty>(
			Expression<Func<TOverride, TProperty>> property,
			bool ascending = true)
		{
			base.AddSortDescription(property, ascending);
			_sortPropertyNames.Add(ExpressionUtility.GetPropertyName(property));
		}
	}
}
