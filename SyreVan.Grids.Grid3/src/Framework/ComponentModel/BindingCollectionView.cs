/*
 * Presents a live, optionally filtered, sorted or grouped view over an observable read-only list.
 * The constructor fills the view with Refresh and then follows the source's change events. Those
 * events go either into one flat ObservableCollection or into name-keyed BindingGroup buckets,
 * depending on whether a group description has been set. The sort comparers, the filter and the
 * group selector are shared state read by every add, remove and move. Changing sort or grouping
 * rebuilds the view, while a new filter only applies to items added afterwards or on the next
 * Refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using SyreVan.Collections.Generic;
using SyreVan.Grids.Grid3.Framework.Util;

namespace SyreVan.Grids.Grid3.Framework.ComponentModel;

public class BindingCollectionView<TSourceCollection, T> : IBindingCollectionView<T>, IReadOnlyList<T>, IEnumerable, IReadOnlyCollection<T>, INotifyCollectionChanged, IDisposable where TSourceCollection : INotifyCollectionChanged, IReadOnlyList<T> where T : class
{
	private readonly TSourceCollection _source;

	private readonly ObservableCollection<T> _sortedFilteredItems;

	private readonly List<Func<T, T, int>> _sortProperties;

	private readonly BindingGroupCollection<T> _groups;

	private bool _isGrouping;

	private Func<T, string> _groupFunc;

	private string _groupPropertyName;

	private StringComparison _groupStringComparison;

	private IComparer<string> _groupSort;

	private Predicate<T> _filter;

	/// <summary>
	/// Subscribers see changes to the flat list only; while grouping, changes show up through
	/// Groups and each group's Items instead.
	/// </summary>
	public event NotifyCollectionChangedEventHandler CollectionChanged
	{
		add
		{
			_sortedFilteredItems.CollectionChanged += value;
		}
		remove
		{
			_sortedFilteredItems.CollectionChanged -= value;
		}
	}

	protected ObservableCollection<T> SortedFilteredItems => _sortedFilteredItems;

	protected bool IsGrouping => _isGrouping;

	public T CurrentItem { get; private set; }

	/// <summary>
	/// IndexOf gives -1 when CurrentItem is null or not in the view, for example after it has been
	/// filtered out.
	/// </summary>
	public int CurrentPosition => _sortedFilteredItems.IndexOf(CurrentItem);

	public bool? IsLiveGrouping { get; set; }

	/// <summary>
	/// Null while no group description is set, so callers can tell grouped mode from flat mode.
	/// </summary>
	public BindingGroupCollection<T> Groups
	{
		get
		{
			if (!_isGrouping)
			{
				return null;
			}
			return _groups;
		}
	}

	public BindingCollectionView(TSourceCollection source)
	{
		_source = source;
		_sortedFilteredItems = new ObservableCollection<T>();
		_sortProperties = new List<Func<T, T, int>>();
		_groups = new BindingGroupCollection<T>();
		// Filled from the current source contents first; from then on, only incremental change
		// events keep the view in step.
		Refresh();
		_source.CollectionChanged += OnSourceCollectionChanged;
	}

	public void Refresh()
	{
		if (_isGrouping)
		{
			ResetGroups();
		}
		else
		{
			ResetItems();
		}
		OnReset();
	}

	protected virtual void OnReset()
	{
	}

	private void ResetGroups()
	{
		// Handlers on the old members are detached before the groups are cleared, since
		// OnItemRemoved can no longer reach those items afterwards.
		foreach (BindingGroup<T> group in _groups)
		{
			foreach (T item in group.Items)
			{
				OnItemRemoved(item);
			}
		}
		_groups.Clear();
		AddItemsToGroups(_source);
	}

	private void ResetItems()
	{
		_sortedFilteredItems.Clear();
		AddItems(_source, 0);
	}

	/// <summary>
	/// Applies the sort descriptions in the order they were added, and the first non-zero result
	/// decides, so later ones only break ties: with sorts by name then age, items with equal names
	/// are ordered by age.
	/// </summary>
	protected virtual int CompareItems(T left, T right)
	{
		foreach (Func<T, T, int> sortProperty in _sortProperties)
		{
			int comparison = sortProperty(left, right);
			if (comparison != 0)
			{
				return comparison;
			}
		}
		return 0;
	}

	protected virtual void OnItemAdded(T item)
	{
		// Only live grouping needs per-item notifications; OnItemRemoved detaches unconditionally,
		// which does nothing for handlers that were never attached.
		if (_isGrouping && IsLiveGrouping == true && item is INotifyPropertyChanged notifyPropertyChanged)
		{
			notifyPropertyChanged.PropertyChanged += OnItemPropertyChanged;
		}
	}

	protected virtual void OnItemRemoved(T item)
	{
		if (item is INotifyPropertyChanged notifyPropertyChanged)
		{
			notifyPropertyChanged.PropertyChanged -= OnItemPropertyChanged;
		}
	}

	private void OnItemPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// Regroups one item whose grouped property changed: it leaves its old bucket, an emptied
		// bucket is dropped, and the item is re-added through AddItemsToGroups.
		if (_isGrouping && IsLiveGrouping == true && _groupPropertyName == e.PropertyName)
		{
			T item = (T)sender;
			BindingGroup<T> bindingGroup = _groups.FirstOrDefault((BindingGroup<T> x) => x.Items.Contains(item));
			if (bindingGroup != null)
			{
				bindingGroup.Items.Remove(item);
				if (bindingGroup.Items.Count == 0)
				{
					_groups.Remove(bindingGroup);
				}
			}
			// Detached here because AddItemsToGroups reattaches the handler via OnItemAdded;
			// without this the handler would be attached twice.
			if (sender is INotifyPropertyChanged notifyPropertyChanged)
			{
				notifyPropertyChanged.PropertyChanged -= OnItemPropertyChanged;
			}
			AddItemsToGroups(new T[1] { item });
		}
	}

	private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
	{
		switch (e.Action)
		{
		case NotifyCollectionChangedAction.Add:
			if (_isGrouping)
			{
				AddItemsToGroups(e.NewItems.Cast<T>());
			}
			else
			{
				AddItems(e.NewItems, e.NewStartingIndex);
			}
			return;
		case NotifyCollectionChangedAction.Remove:
			if (_isGrouping)
			{
				RemoveItemsFromGroups(e.OldItems.Cast<T>());
			}
			else
			{
				RemoveItems(e.OldItems, e.OldStartingIndex);
			}
			return;
		case NotifyCollectionChangedAction.Replace:
			if (_isGrouping)
			{
				RemoveItemsFromGroups(e.OldItems.Cast<T>());
				AddItemsToGroups(e.NewItems.Cast<T>());
			}
			else
			{
				RemoveItems(e.OldItems, e.OldStartingIndex);
				AddItems(e.NewItems, e.NewStartingIndex);
			}
			return;
		// In grouped mode a move is treated as a remove plus an add, so the item lands at the end
		// of its group.
		case NotifyCollectionChangedAction.Move:
			if (_isGrouping)
			{
				RemoveItemsFromGroups(e.OldItems.Cast<T>());
				AddItemsToGroups(e.NewItems.Cast<T>());
			}
			else
			{
				MoveItems(e.OldStartingIndex, e.NewStartingIndex);
			}
			return;
		case NotifyCollectionChangedAction.Reset:
			Refresh();
			return;
		}
		// Any action other than the five handled above is rejected.
		throw new ArgumentOutOfRangeException();
	}

	private void RemoveItemsFromGroups(IEnumerable<T> items)
	{
		foreach (T item in items)
		{
			BindingGroup<T> bindingGroup = FindGroupForItem(item, createIfMissing: false);
			if (bindingGroup != null)
			{
				bindingGroup.Items.Remove(item);
				OnItemRemoved(item);
				if (bindingGroup.Items.Count == 0)
				{
					_groups.Remove(bindingGroup);
				}
			}
		}
	}

	private void AddItemsToGroups(IEnumerable<T> items)
	{
		// ToList makes every group lookup, which may create and insert groups, finish before any
		// items are added.
		foreach (IGrouping<BindingGroup<T>, T> group in items.GroupBy((T x) => FindGroupForItem(x, createIfMissing: true)).ToList())
		{
			group.Key.Items.AddRange(group, bulkChange: false);
			foreach (T item in group)
			{
				OnItemAdded(item);
			}
		}
	}

	private void RemoveItems(IList items, int startIndex)
	{
		if (items.Count == 0)
		{
			return;
		}
		// With no starting index given, the position is looked up in the source; if it is still
		// unknown, nothing is removed.
		if (startIndex == -1)
		{
			startIndex = _source.IndexOf((T)items[0]);
		}
		if (startIndex == -1)
		{
			return;
		}
		foreach (T item in items)
		{
			// Without sort or filter the view mirrors the source, so each removal shifts the next
			// old item into startIndex and the same index stays valid for the whole run.
			int index = (IsSortingOrFiltering ? _sortedFilteredItems.IndexOf(item) : startIndex);
			if (index != -1)
			{
				_sortedFilteredItems.RemoveAt(index);
				OnItemRemoved(item);
			}
		}
	}

	private void AddItems(IEnumerable items, int startIndex)
	{
		if (startIndex == -1)
		{
			startIndex = ((ICollection)(object)_source).Count;
		}
		int nextIndex = startIndex;
		foreach (T item in items)
		{
			if (_filter == null || _filter(item))
			{
				// Sorted or filtered views find each item's place individually; otherwise items go
				// in one after another from startIndex, matching their source positions.
				int index = (IsSortingOrFiltering ? GetIndexToInsertAt(item) : nextIndex);
				_sortedFilteredItems.Insert(index, item);
				OnItemAdded(item);
				nextIndex++;
			}
		}
	}

	private void MoveItems(int oldIndex, int newIndex)
	{
		// With a sort active the order comes from the comparers alone, so a source move changes
		// nothing; with only a filter, the item is re-placed after its nearest visible
		// predecessor.
		if (IsSortingOrFiltering)
		{
			T item = _source[newIndex];
			int current = _sortedFilteredItems.IndexOf(item);
			if (current == -1 || IsSorting)
			{
				return;
			}
			_sortedFilteredItems.RemoveAt(current);
			_sortedFilteredItems.Insert(GetIndexToInsertAt(item), item);
			return;
		}
		_sortedFilteredItems.Move(oldIndex, newIndex);
	}

	protected virtual bool IsSorting => _sortProperties.Count > 0;

	private bool IsSortingOrFiltering
	{
		get
		{
			if (!IsSorting)
			{
				return _filter != null;
			}
			return true;
		}
	}

	private int GetIndexToInsertAt(T newItem)
	{
		// With a filter, the item goes right after the nearest earlier source item that is
		// visible: source [a,b,c,d] with view [a,c] puts d at index 2, and an item with no visible
		// predecessor goes to 0. Filtering combined with sorting is rejected here.
		if (_filter != null)
		{
			if (IsSorting)
			{
				throw new NotSupportedException();
			}
			for (int sourceIndex = _source.IndexOf(newItem) - 1; sourceIndex >= 0; sourceIndex--)
			{
				T oldItem = _source[sourceIndex];
				int sortedIndex = _sortedFilteredItems.IndexOf(oldItem);
				if (sortedIndex > -1)
				{
					return sortedIndex + 1;
				}
			}
			return 0;
		}
		// Sorted insertion goes before the first item that compares equal or greater: keys [1,3,5]
		// and a new key 3 give index 1, so among equal keys the newest comes first.
		for (int i = 0; i < _sortedFilteredItems.Count; i++)
		{
			int comparison = CompareItems(newItem, _sortedFilteredItems[i]);
			if (comparison <= 0)
			{
				return i;
			}
		}
		return _sortedFilteredItems.Count;
	}

	private BindingGroup<T> FindGroupForItem(T item, bool createIfMissing)
	{
		string groupName = _groupFunc(item);
		// Group names are matched with the StringComparison chosen in SetGroupDescription.
		BindingGroup<T> result = _groups.FirstOrDefault((BindingGroup<T> x) => string.Equals(x.Name, groupName, _groupStringComparison));
		if (result == null & createIfMissing)
		{
			result = new BindingGroup<T>(groupName);
			// A new group is appended, or with a custom sort it is placed before the first
			// existing name that sorts after it: groups [A,C] and a new B give index 1.
			int index = _groups.Count;
			if (_groupSort != null)
			{
				for (int i = 0; i < _groups.Count; i++)
				{
					if (_groupSort.Compare(result.Name, _groups[i].Name) < 0)
					{
						index = i;
						break;
					}
				}
			}
			_groups.Insert(index, result);
		}
		return result;
	}

	/// <summary>
	/// TOverride lets the selector be written against a derived type; the cast throws
	/// InvalidCastException for items that are not TOverride. The selector's property name is kept
	/// so live grouping can react to PropertyChanged for that property.
	/// </summary>
	public void SetGroupDescription<TOverride>(Expression<Func<TOverride, string>> propertySelector, StringComparison stringComparison = StringComparison.Ordinal, IComparer<string> customSort = null)
	{
		Func<TOverride, string> compiledFunc = propertySelector.Compile();
		_groupFunc = (T x) => compiledFunc((TOverride)(object)x);
		_groupPropertyName = ExpressionUtility.GetPropertyName(propertySelector);
		_groupStringComparison = stringComparison;
		_groupSort = customSort;
		_isGrouping = true;
		Refresh();
	}

	public void SetGroupDescription(Expression<Func<T, string>> propertySelector, StringComparison stringComparison = StringComparison.Ordinal, IComparer<string> customSort = null)
	{
		SetGroupDescription<T>(propertySelector, stringComparison, customSort);
	}

	public virtual void AddSortDescription<TProperty>(Expression<Func<T, TProperty>> property)
	{
		AddSortDescriptionInternal(property.Compile());
	}

	public virtual void AddSortDescription<TOverride, TProperty>(Expression<Func<TOverride, TProperty>> property, bool ascending = true)
	{
		Func<TOverride, TProperty> compiledPropertyFunc = property.Compile();
		AddSortDescriptionInternal((T obj) => compiledPropertyFunc((TOverride)(object)obj));
		// Descending order replaces the comparer just added with one that takes its arguments
		// swapped, then rebuilds again, since AddSortDescriptionInternal already refreshed in
		// ascending order.
		if (!ascending)
		{
			Func<T, T, int> compare = _sortProperties[_sortProperties.Count - 1];
			_sortProperties[_sortProperties.Count - 1] = (T x, T y) => compare(y, x);
			Refresh();
		}
	}

	private void AddSortDescriptionInternal<TProperty>(Func<T, TProperty> compiledPropertyFunc)
	{
		// Null items compare as default(TProperty), so with reference-type keys they rank as null
		// keys, which Comparer.Default places first.
		Func<T, T, int> sortProperty = (T x, T y) => Comparer<TProperty>.Default.Compare((x != null) ? compiledPropertyFunc(x) : default(TProperty), (y != null) ? compiledPropertyFunc(y) : default(TProperty));
		_sortProperties.Add(sortProperty);
		Refresh();
	}

	/// <summary>
	/// Takes effect only for items added later or on the next Refresh; the current contents are not
	/// filtered again.
	/// </summary>
	public void SetFilter(Predicate<T> filter)
	{
		_filter = filter;
	}

	public virtual void MoveCurrentTo(T item)
	{
		CurrentItem = item;
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return _sortedFilteredItems.GetEnumerator();
	}

	IEnumerator<T> IEnumerable<T>.GetEnumerator()
	{
		return _sortedFilteredItems.GetEnumerator();
	}

	int IReadOnlyCollection<T>.Count => _sortedFilteredItems.Count;

	T IReadOnlyList<T>.this[int index] => _sortedFilteredItems[index];

	public void Dispose()
	{
		// Stops following the source; the view keeps its last contents.
		_source.CollectionChanged -= OnSourceCollectionChanged;
	}
}
