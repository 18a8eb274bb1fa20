/*
 * Search results with a fixed caption. The dummy has a null caption, so ShowCaption and HasToolTip
 * are both false. The generic result carries a model and a caption that can be changed later.
 */
using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
	public class DummySearchResultViewModel : SearchResultViewModelBase
	{
		public override string Caption => null;

		public DummySearchResultViewModel()
			: base()
		{
		}
	}

	public class SearchResultViewModel<T>
			: SearchResultViewModelBase, ISynchronisingViewModel<T>
	{
		private string _caption;

		public override string Caption => _caption;

		public T Model { get; set; }

		/// <summary>
		/// Raises a change notification so that bindings pick up the new caption.
		/// </summary>
		public void SetCaption(string caption)
		{
			_caption = caption;
			NotifyOfPropertyChange(() => Caption);
		}

		public SearchResultViewModel(string caption = null, ISymbol imageSymbol = null, T model = default, string groupName = null)
			: base(groupName)
		{
			SetCaption(caption);
			Model = model;

			// Only a non-null symbol is assigned, so an overriding ImageSymbol setter is never
			// called with null here.
			if (imageSymbol != null)
				ImageSymbol = imageSymbol;
		}
	}
}
