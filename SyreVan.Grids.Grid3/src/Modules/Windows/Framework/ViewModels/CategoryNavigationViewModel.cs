/*
 * Tracks which category of a category tree a browser tab is showing, starting at the root, and
 * raises CurrentCategoryChanged on every assignment that is not null.
 */
using System;
using System.Threading;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels
{
    public class CategoryNavigationViewModel : ViewModelBase
    {
	    private readonly CategoryResultViewModelBase _root;
        private CategoryResultViewModelBase _category;

        public event EventHandler CurrentCategoryChanged;

        public CategoryResultViewModelBase CurrentCategory
        {
            get { return _category; }
            set
            {
                // Null is ignored, so NavigateTo with a name that FindCategory cannot match leaves
                // the current category unchanged. Assigning the same category again still raises
                // both notifications.
                if (value == null) return;

                _category = value;
                NotifyOfPropertyChange("CurrentCategory");

                CurrentCategoryChanged?.Invoke(this, EventArgs.Empty);

            }
        }

        [DependsOn("CurrentCategory")]
        public bool IsRoot => _category == _root;

	    public CategoryNavigationViewModel(CategoryResultViewModelBase root)
        {
            _category = _root = root;
        }

        public void NavigateToParent()
        {
            // At the root Parent is null, so this does nothing.
            if( _category.Parent != null )
		        CurrentCategory = _category.Parent;
        }

        public void NavigateToRoot()
        {
            CurrentCategory = _root;
        }

        public void NavigateTo(string categoryName)
        {
            CurrentCategory = _root.FindCategory(categoryName);
        }

        /// <summary>
        /// Adds the current category's child list to the tab's result panel with an identity
        /// projection; this method itself awaits nothing.
        /// </summary>
        public void AddSubCategoriesAsync(BrowserTabViewModelBase tab, CancellationToken cancellationToken)
        {
            tab.ResultPanel.Add(cancellationToken, CurrentCategory.Model, c => c);
        }
    }
}
