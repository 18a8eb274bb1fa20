/*
 * Creates the three kinds of view over an observable read-only list, each method returning a new
 * view bound to the given source. The plain view returned by Create subscribes to the source when
 * it is constructed and detaches only on Dispose.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using SyreVan.Grids.Grid3.Framework.ComponentModel;

namespace SyreVan.Grids.Grid3.Framework.ComponentModel;

/// <summary>
/// Provides a default implementation for creating binding collections from observable lists.
/// </summary>
public sealed class BindingCollectionViewFactory : IBindingCollectionViewFactory
{
	/// <inheritdoc />
	public IBindingCollectionView<T> Create<TSourceCollection, T>(TSourceCollection source) where TSourceCollection : INotifyCollectionChanged, IReadOnlyList<T> where T : class
	{
		return new BindingCollectionView<TSourceCollection, T>(source);
	}

	/// <inheritdoc />
	public IBindingListCollectionView<T> CreateList<TSourceCollection, T>(TSourceCollection source) where TSourceCollection : INotifyCollectionChanged, IReadOnlyList<T> where T : class
	{
		return new BindingListCollectionView<TSourceCollection, T>(source);
	}

	/// <inheritdoc />
	public IBindingMultiSelectCollectionView<T> CreateMultiSelect<TSourceCollection, T>(TSourceCollection source) where TSourceCollection : INotifyCollectionChanged, IReadOnlyList<T>, IList where T : class
	{
		// The multi-select view additionally requires the source to be an IList.
		return new BindingMultiSelectCollectionView<TSourceCollection, T>(source);
	}
}
