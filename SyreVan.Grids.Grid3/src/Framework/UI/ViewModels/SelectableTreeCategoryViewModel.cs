/*
 * Tree node whose selection is membership in a collection shared by all nodes. Each node listens
 * to that collection's changes and re-raises IsSelected, so every node's binding refreshes on any
 * change.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Collections.Generic;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Framework.UI.ViewModels
{
	public class SelectableTreeCategoryViewModel<T> : SearchResultViewModel<T>
	{
		public IEnumerable<SelectableTreeCategoryViewModel<T>> Children { get; }

		private readonly BulkChangeObservableCollection<SelectableTreeCategoryViewModel<T>> _selectedCategories;

		public SelectableTreeCategoryViewModel(
			string caption,
			ISymbol symbol,
			T model,
			BulkChangeObservableCollection<SelectableTreeCategoryViewModel<T>> selectedCategories,
			IEnumerable<SelectableTreeCategoryViewModel<T>> children = null
		)
			: base(caption, symbol, model)
		{
			this.Children = children;
			_selectedCategories = selectedCategories;
			AddDisposableEventHandler(
				h => _selectedCategories.CollectionChanged += h,
				h => _selectedCategories.CollectionChanged -= h,
				(s, e) => NotifyOfPropertyChange(nameof(IsSelected))
			);
		}

		public bool IsSelected
		{
			get => _selectedCategories.Contains(this);
			set
			{
				// Selecting adds only this node, while deselecting removes the node together with
				// all its descendants. The notification is raised even when nothing changed.
				if (value && !IsSelected)
				{
					_selectedCategories.Add(this);
				}
				else if (!value && IsSelected)
				{
					_selectedCategories.RemoveRange((new[] { this }).Concat(GetChildrenRecursive()));
				}

				NotifyOfPropertyChange(nameof(IsSelected));
			}
		}

		public IEnumerable<SelectableTreeCategoryViewModel<T>> GetChildrenRecursive()
		{
			var children = Children ?? Enumerable.Empty<SelectableTreeCategoryViewModel<T>>();
			// Direct children come first, then each child's descendants. For A with children B and
			// C, where B has D, A yields B, C, D. Null Children counts as empty.
			return children.Concat(children.SelectMany(c => c.GetChildrenRecursive()));
		}
	}
}
