/*
 * View models for a gallery. Each item carries a value plus an optional preview value and header
 * image. The gallery holds a list of these items and reads the selection on demand from a delegate
 * rather than storing it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Grid3.Framework.UI.ViewModels
{
	public class GalleryItemViewModel<T> : MenuItemViewModel, ISynchronisingViewModel<T>
	{
		public T Value { get; }

		public T PreviewValue { get; }

		public object HeaderImage { get; }

		T ISynchronisingViewModel<T>.Model => Value;

		public GalleryItemViewModel(T value, string header, System.Windows.Input.ICommand command = null, object headerImage = null, T previewValue = default)
			: base(header, command)
		{
			this.Value = value;
			this.HeaderImage = headerImage;
			this.PreviewValue = previewValue;
		}
	}

	public class GalleryViewModel<T> : ViewModelBase, IEnumerable<GalleryItemViewModel<T>>
	{
		private readonly List<GalleryItemViewModel<T>> _items;

		private readonly System.Func<IEnumerable<T>> _getSelectedValues;

		/// <summary>
		/// An empty selection gives default(T).
		/// </summary>
		[DependsOn(nameof(SelectedItem))]
		public T SelectedValue => _getSelectedValues().FirstOrDefault();

		public GalleryItemViewModel<T> SelectedItem
		{
			get
			{
				// Only exactly one distinct selected value yields an item. Selections {A, A} give
				// the item for A, while {} or {A, B} give null, as does a value that no item
				// matches.
				var selectedValues = _getSelectedValues().Distinct().ToList();
				return selectedValues.Count != 1
					? null
					: this.FirstOrDefault(v => selectedValues.Single().Equals(v.Value));
			}
			// The assigned value is ignored. The getter reads the delegate, so assigning only
			// raises a change notification for SelectedItem.
			set => InvalidateSelectedItem();
		}

		public void InvalidateSelectedItem()
		{
			NotifyOfPropertyChange(nameof(SelectedItem));
		}

		public GalleryViewModel(IEnumerable<GalleryItemViewModel<T>> values, System.Func<T> getSelectedValue)
			: this(values, () => new[] { getSelectedValue() })
		{
		}

		public GalleryViewModel(IEnumerable<GalleryItemViewModel<T>> items, System.Func<IEnumerable<T>> getSelectedValues)
		{
			_getSelectedValues = getSelectedValues;
			_items = new List<GalleryItemViewModel<T>>();

			foreach (var item in items)
			{
				AddItem(item);
			}
		}

		/// <summary>
		/// Each item is registered with AddDisposable, so the gallery owns it.
		/// </summary>
		public void AddItem(GalleryItemViewModel<T> item)
		{
			_items.Add(item);
			AddDisposable(item);
		}

		public IEnumerator<GalleryItemViewModel<T>> GetEnumerator()
			=> _items.GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator()
			=> _items.GetEnumerator();
	}
}
