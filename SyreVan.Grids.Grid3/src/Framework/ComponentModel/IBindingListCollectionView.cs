namespace SyreVan.Grids.Grid3.Framework.ComponentModel
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;

	/// <summary>
	/// Provides a view representing a wrapper around another collection that provides support for grouping and filtering 
	/// the items.
	/// </summary>
	/// <remarks>
	/// This view is specifically designed to be used with the 
	/// <c>ItemsSource</c> of a <c>CollectionViewSource</c> to provide grouping and filtering for collections 
	/// that either do not implement the appropriate interfaces required by the default filtering implementation of the 
	/// <c>CollectionViewSource</c> (namely <see cref="INotifyCollectionChanged"/>), or, more usefully, when the source 
	/// collection isn't an <c>IEnumerable</c> either, which causes issues with making it the <c>DataContext</c> of an item,
	/// despite that it implements its own filtering and grouping mechanisms.
	/// </remarks>
	public interface IBindingListCollectionView<T> :
		IBindingCollectionView<T>
	{
		/// <summary>
		/// Gets or sets a custom comparer that provides the sorting of items, or <see langword="null"/>
		/// if default sorting (according to sort descriptions) should be used.
		/// </summary>
		IComparer? CustomSort { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether sorting should be re-evaluated (and therefore reordered)
		/// automatically when item properties change.
		/// </summary>
		bool? IsLiveSorting { get; set; }
	}
}
