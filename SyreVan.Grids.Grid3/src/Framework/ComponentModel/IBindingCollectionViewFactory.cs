namespace SyreVan.Grids.Grid3.Framework.ComponentModel
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;

	/// <summary>
	/// Defines a mechanism that provides types that implement <see cref="IBindingCollectionView{T}"/>.
	/// </summary>
	public interface IBindingCollectionViewFactory
	{
		/// <summary>
		/// Creates an implementation of <see cref="IBindingCollectionView{T}"/>.
		/// </summary>
		/// <typeparam name="TSourceCollection">Type of source collection. The collection must also be an <see cref="IReadOnlyList{T}"/>.</typeparam>
		/// <typeparam name="T">Type of items in the source collection and the collection view.</typeparam>
		/// <param name="source">Source collection containing items to filter and group.</param>
		/// <returns>A new instance of a <see cref="IBindingCollectionView{T}"/> object.</returns>
		IBindingCollectionView<T> Create<TSourceCollection, T>(
			TSourceCollection source)
			where TSourceCollection : INotifyCollectionChanged, IReadOnlyList<T>
			where T : class;

		/// <summary>
		/// Creates an implementation of <see cref="IBindingListCollectionView{T}"/>,
		/// which provides sorting in addition to grouping and filtering.
		/// </summary>
		/// <typeparam name="TSourceCollection">Type of source collection. The collection must also be an <see cref="IReadOnlyList{T}"/>.</typeparam>
		/// <typeparam name="T">Type of items in the source collection and the collection view.</typeparam>
		/// <param name="source">Source collection containing items to filter, group, and sort.</param>
		/// <returns>A new instance of a <see cref="IBindingCollectionView{T}"/> object.</returns>
		IBindingListCollectionView<T> CreateList<TSourceCollection, T>(
			TSourceCollection source)
			where TSourceCollection : INotifyCollectionChanged, IReadOnlyList<T>
			where T : class;

		/// <summary>
		/// Creates an implementation of <see cref="IBindingMultiSelectCollectionView{T}"/>,
		/// which provides sorting and selection in addition to grouping and filtering.
		/// </summary>
		/// <typeparam name="TSourceCollection">Type of source collection. The collection must also be an <see cref="IReadOnlyList{T}"/> and an <see cref="IList"/>.</typeparam>
		/// <typeparam name="T">Type of items in the source collection and the collection view.</typeparam>
		/// <param name="source">Source collection containing items to filter, group, sort, and select.</param>
		/// <returns>A new instance of a <see cref="IBindingCollectionView{T}"/> object.</returns>
		IBindingMultiSelectCollectionView<T> CreateMultiSelect<TSourceCollection, T>(
			TSourceCollection source)
			where TSourceCollection : INotifyCollectionChanged, IReadOnlyList<T>, IList
			where T : class;
	}
}
