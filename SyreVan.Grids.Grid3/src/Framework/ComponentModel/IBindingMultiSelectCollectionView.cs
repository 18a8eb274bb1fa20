namespace SyreVan.Grids.Grid3.Framework.ComponentModel
{
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;

	/// <summary>
	/// Provides a view representing a wrapper around another collection that provides support for grouping and filtering 
	/// the items, as well as multiple item selection.
	/// </summary>
	/// <remarks>
	/// This view is specifically designed to be used with the 
	/// <c>ItemsSource</c> of a <c>CollectionViewSource</c> to provide grouping and filtering for collections 
	/// that either do not implement the appropriate interfaces required by the default filtering implementation of the 
	/// <c>CollectionViewSource</c> (namely <see cref="INotifyCollectionChanged"/>), or, more usefully, when the source 
	/// collection isn't an <c>IEnumerable</c> either, which causes issues with making it the <c>DataContext</c> of an item,
	/// despite that it implements its own filtering and grouping mechanisms.
	/// </remarks>
	public interface IBindingMultiSelectCollectionView<T> :
		IBindingListCollectionView<T>
	{
		/// <summary>
		/// Gets a collection of items that exist within the source collection and that are selected by the user.
		/// </summary>
		ObservableCollection<T> SelectedItems { get; }
	}
}
