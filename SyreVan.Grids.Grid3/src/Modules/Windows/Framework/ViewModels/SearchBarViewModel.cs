/*
 * Holds the search box state for a browser tab. DisplaySearchText follows what the user types.
 * Running SearchCommand copies it into SearchText, which is what the tab actually searches on.
 * With SearchOnType, every text change runs the command; otherwise Clear runs it after emptying
 * the box.
 */
using System.Windows.Input;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.Framework.Messaging;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
	public class SearchBarViewModel
		: ViewModelBase
	{
		private readonly BrowserTabViewModelBase _parent;

		private string _displaySearchText = string.Empty;
		private ICommand _searchCommand;
		private ICommand _clearCommand;

		public bool AlwaysVisible { get; }
		public bool SearchOnType { get; }

		public bool SearchCurrentCategory { get; set; }

		public string DisplaySearchText
		{
			get => _displaySearchText;
			set
			{
				if (_displaySearchText == value)
					return;

				_displaySearchText = value;
				NotifyOfPropertyChange(() => DisplaySearchText);

				if (SearchOnType)
					SearchCommand.Execute(null);
			}
		}

		public string SearchText { get; private set; } // Optimisation so that the search result panel doesn't keep getting a new instance of this view model.
		public bool HasSearchText => !string.IsNullOrEmpty(SearchText);

		public ICommand SearchCommand =>
			_searchCommand ?? (_searchCommand = new RelayCommand(o =>
			{
				SearchText = DisplaySearchText;

				// With a query and a category navigator, and unless only the current category is
				// searched, it navigates to the root instead of calling Search. On an
				// always-visible bar, an empty query does nothing.
				if (HasSearchText && _parent.CategoryNavigator != null && !SearchCurrentCategory)
				{
					_parent.CategoryNavigator.NavigateToRoot();
				}
				else if (HasSearchText || !AlwaysVisible)
				{
					_parent.Search(true);
				}
			}));

		public ICommand ClearCommand =>
			_clearCommand ?? (_clearCommand = new RelayCommand(o =>
			{
				if (!string.IsNullOrEmpty(DisplaySearchText))
					Clear();
			}));

		public void Clear()
		{
			DisplaySearchText = string.Empty;

			if (!SearchOnType)
				SearchCommand.Execute(null);
		}

		public SearchBarViewModel(BrowserTabViewModelBase parent, bool searchOnType = true, string searchText = null, bool alwaysVisible = false)
		{
			_parent = parent;
			AlwaysVisible = alwaysVisible;
			SearchOnType = searchOnType;
			// The initial text is formatted with FormatMessagePreview and stored in both fields
			// directly, so the SearchOnType setter logic does not run.
			SearchText = _displaySearchText = MessageViewModelBase.FormatMessagePreview(searchText);

			// A tab that only searches on demand starts out flagged as having no results.
			if (!searchOnType)
				parent.NoSearchResults = true;
		}
	}
}
