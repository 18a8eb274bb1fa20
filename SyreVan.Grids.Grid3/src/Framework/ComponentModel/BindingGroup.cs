/*
 * A named bucket of items for grouped views; the name is fixed, and the item collection starts
 * empty.
 */
using SyreVan.Collections.Generic;
using SyreVan.Grids.Grid3.Framework.Util;

namespace SyreVan.Grids.Grid3.Framework.ComponentModel;

public sealed class BindingGroup<T>
{
	public string Name { get; }

	public BulkChangeObservableCollection<T> Items { get; }

	public BindingGroup(string name)
	{
		Name = name;
		Items = new BulkChangeObservableCollection<T>();
	}
}
