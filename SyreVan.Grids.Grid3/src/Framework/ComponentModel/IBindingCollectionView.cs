namespace SyreVan.Grids.Grid3.Framework.ComponentModel
{
	using System;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.Linq.Expressions;

	/// <summary>
	/// Provides a view representing a wrapper around another collection that provides support for grouping and filtering 
	/// the items. Does not support sorting, because it assumes all items in the source collection already appear 
	/// in the correct order.
	/// </summary>
	/// <remarks>
	/// This view is specifically designed to be used with the 
	/// <c>ItemsSource</c> of a <c>CollectionViewSource</c> to provide grouping and filtering for collections 
	/// that either do not implement the appropriate interfaces required by the default filtering implementation of the 
	/// <c>CollectionViewSource</c> (namely <see cref="INotifyCollectionChanged"/>), or, more usefully, when the source 
	/// collection isn't an <c>IEnumerable</c> either, which causes issues with making it the <c>DataContext</c> of an item,
	/// despite that it implements its own filtering and grouping mechanisms.
	/// </remarks>
	public interface IBindingCollectionView<T> : IReadOnlyList<T>, INotifyCollectionChanged, IDisposable
	{
		/// <summary>
		/// Gets the collection of data groups.
		/// </summary>
		BindingGroupCollection<T> Groups { get; }

		/// <summary>
		/// Gets or sets a value indicating whether grouping should be re-evaluated (and therefore reordered)
		/// automatically when item properties change.
		/// </summary>
		bool? IsLiveGrouping { get; set; }

		/// <summary>
		/// Gets the active item in the view.
		/// </summary>
		T CurrentItem { get; }

		/// <summary>
		/// Gets the ordinal position of the <see cref="CurrentItem"/> within the view.
		/// </summary>
		int CurrentPosition { get; }

		/// <summary>
		/// Sets the filter to the specified predicate and automatically re-filters the items in the collection.
		/// </summary>
		/// <param name="filter">Predicate indicating whether an item should be shown in this view.</param>
		void SetFilter(Predicate<T> filter);

		/// <summary>
		/// Sets the group description to the specified property.
		/// </summary>
		/// <typeparam name="TOverride">The type of item that is in the source collection (that implements this view).</typeparam>
		/// <param name="propertySelector">Selector for the property to be used for grouping the members of the collection.</param>
		/// <param name="stringComparison">Determines how two strings will be compared when determining which groups to assign items to.</param>
		/// <param name="customSort">The sorting criteria for grouping.</param>
		void SetGroupDescription<TOverride>(
			Expression<Func<TOverride, string>> propertySelector,
			StringComparison stringComparison = StringComparison.Ordinal,
			IComparer<string>? customSort = null);

		/// <summary>
		/// Appends a sort description to the binding collection view, using the property
		/// whose value is determined by the specified expression.
		/// </summary>
		/// <typeparam name="TProperty">The type of property whose value is to be sorted by.</typeparam>
		/// <param name="property">The property whose value is to be sorted by.</param>
		void AddSortDescription<TProperty>(Expression<Func<T, TProperty>> property);

		/// <summary>
		/// Appends a sort description to the binding collection view, using the property
		/// whose value is determined by the specified expression.
		/// </summary>
		/// <typeparam name="TProperty">The type of property whose value is to be sorted by.</typeparam>
		/// <param name="property">The property whose value is to be sorted by.</param>
		/// <param name="ascending">A value indicating whether the sort should be ascending (from a to z) or descending (z to a).</param>
		void AddSortDescription<TOverride, TProperty>(Expression<Func<TOverride, TProperty>> property, bool ascending = true);

		/// <summary>
		/// Sets the group description to the specified property.
		/// </summary>
		/// <param name="propertySelector">Selector for the property to be used for grouping the members of the collection.</param>
		/// <param name="stringComparison">Determines how two strings will be compared when determining which groups to assign items to.</param>
		/// <param name="customSort">The sorting criteria for grouping.</param>
		void SetGroupDescription(
			Expression<Func<T, string>> propertySelector,
			StringComparison stringComparison = StringComparison.Ordinal,
			IComparer<string>? customSort = null);

		/// <summary>
		/// Sets the <see cref="CurrentItem" /> to the specified item.
		/// </summary>
		void MoveCurrentTo(T item);

		/// <summary>
		/// Re-evaluates the filtering, grouping, and sorting of the items in the collection, which will cause the 
		/// <see cref="INotifyCollectionChanged.CollectionChanged"/> event to be raised.
		/// </summary>
		void Refresh();
	}
}
