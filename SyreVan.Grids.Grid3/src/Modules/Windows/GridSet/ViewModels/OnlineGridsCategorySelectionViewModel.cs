/*
 * Builds a drill-down menu over the Topic category tree and reports the category the user finally
 * picks. CategorySelectionOptionViewModel wraps each category and its children recursively. Ahead
 * of each parent's children it adds a leaf entry: "Featured" at the root and "All <name>"
 * elsewhere. The selection view model keeps a stack of pages: Select pushes a page that has
 * children, Back pops one, and the top of the stack is CurrentCategory. Opening the menu rebuilds
 * the stack from the root down to the parent of SelectedCategory, and picking a leaf closes the
 * menu and raises CategorySelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    public class OnlineGridsCategorySelectionViewModel : FilterItemViewModelBase
    {
        private readonly CategorySelectionOptionViewModel _rootCategoryFilter;
        /// <summary>
        /// Holds the pages from the root downward, and the top one is the page shown.
        /// </summary>
        private readonly Stack<CategorySelectionOptionViewModel> _selectedCategories;
        private bool _hideSelectedCategory;
        private bool _menuOpen;
        private PageTransitionType _transitionType;
        private System.Windows.Input.ICommand _backCommand;
        private System.Windows.Input.ICommand _categorySelectCommand;

        public event EventHandler<CategorySelectionOptionViewModel> CategorySelected;
        public event EventHandler HideSelectedCategoryChanged;

        public override string Name => StringTranslator.T("Categories", "Add Grid Set Window");
        public CategorySelectionOptionViewModel SelectedCategory { get; }

        [DependsOn(nameof(MenuOpen))]
        public CategorySelectionOptionViewModel CurrentCategory => _selectedCategories.Peek();

        public OnlineGridsCategorySelectionViewModel(LorladexCategoryViewModel root, LorladexCategoriesCache cache, string selectedCategorySlug)
        {
            _rootCategoryFilter = new CategorySelectionOptionViewModel(root, cache, this, StringTranslator.T("Categories", "Add Grid Set Window"));

            var categories = GetCategoryFilterChildrenRecursive(_rootCategoryFilter);

            // Only leaves can match, so the slug of a category that has children matches its "All
            // <name>" entry, which reuses that same category. With no match, the first root item
            // is used, normally the "Featured" entry.
            SelectedCategory = categories.Where(c => !c.Items.Any()).FirstOrDefault(c => c.Category.Category.Slug == selectedCategorySlug) ??
                               _rootCategoryFilter.Items.FirstOrDefault();
            _selectedCategories = new Stack<CategorySelectionOptionViewModel>();
            NavigateToSelectedCategory();
        }

        public CategorySelectionOptionViewModel RootCategory => _rootCategoryFilter;

        public bool HideSelectedCategory
        {
            get => _hideSelectedCategory;
            set
            {
                _hideSelectedCategory = value;
                HideSelectedCategoryChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool MenuOpen
        {
            get => _menuOpen;
            set
            {
                _menuOpen = value;
                // Reopening always resets navigation to the page that holds the selected category,
                // discarding wherever the user was when the menu closed.
                if (_menuOpen)
                {
                    NavigateToSelectedCategory();
                }
                NotifyOfPropertyChange(nameof(MenuOpen));
            }
        }

        public PageTransitionType TransitionType
        {
            get => _transitionType;
            set
            {
                _transitionType = value;
                NotifyOfPropertyChange(nameof(TransitionType));
            }
        }

        public System.Windows.Input.ICommand BackCommand => _backCommand ?? (_backCommand = new RelayCommand(Back));

        private void Back()
        {
            // Going back uses the Left transition, and drilling in uses Right.
            TransitionType = PageTransitionType.Left;
            _selectedCategories.Pop();
            NotifyOfPropertyChange(nameof(CurrentCategory));
        }

        public System.Windows.Input.ICommand CategorySelectedCommand 
            => _categorySelectCommand ?? (_categorySelectCommand = new RelayCommand(o => Select(o as CategorySelectionOptionViewModel)));

        public void Select(CategorySelectionOptionViewModel item)
        {
            // An item with children opens as a new page unless it is already the page shown.
            // Anything else, including leaf entries such as "All <name>", closes the menu and is
            // reported to subscribers.
            if (item.Items.Any() && item != CurrentCategory)
            {
                TransitionType = PageTransitionType.Right;
                _selectedCategories.Push(item);
                NotifyOfPropertyChange(nameof(CurrentCategory));
            }
            else
            {
                MenuOpen = false;
                CategorySelected?.Invoke(this, item);
            }
        }

        private void NavigateToSelectedCategory()
        {
            var history = SelectedCategoryHierarchy;
            _selectedCategories.Clear();
            foreach (var item in history)
            {
                _selectedCategories.Push(item);
            }
        }

        /// <summary>
        /// Walks up from SelectedCategory. At each step it finds, among the root and all its
        /// descendants, the item whose Items contain the current one, and inserts it at the front.
        /// For a selection two levels down, the result is the root and then the selection's parent,
        /// without the selected item itself, so the last element is the page that lists it.
        /// </summary>
        public IEnumerable<CategorySelectionOptionViewModel> SelectedCategoryHierarchy
        {
            get
            {
                var allItems = new[] { _rootCategoryFilter }.Concat(GetCategoryFilterChildrenRecursive(_rootCategoryFilter));
                var items = new List<CategorySelectionOptionViewModel>();
                var parent = SelectedCategory;
                while (parent != _rootCategoryFilter)
                {
                    parent = allItems.FirstOrDefault(c => c.Items.Contains(parent));
                    items.Insert(0, parent);
                }
                return items;
            }
        }

        private static IEnumerable<CategorySelectionOptionViewModel> GetCategoryFilterChildrenRecursive(CategorySelectionOptionViewModel item)
        {
            // Lazily yields the direct items first, then each child's descendants. The sequence is
            // rebuilt every time it is enumerated.
            return item.Items.Concat(item.Items.SelectMany(child => GetCategoryFilterChildrenRecursive(child)));
        }
    }

    public class CategorySelectionOptionViewModel : ViewModelBase
    {
        private readonly OnlineGridsCategorySelectionViewModel _categoryFilterButton;

        public System.Windows.Input.ICommand SelectCategoryCommand => _categoryFilterButton.CategorySelectedCommand;
        /// <summary>
        /// Root-level options have no back command, including the "Featured" entry that shares the
        /// root category.
        /// </summary>
        public System.Windows.Input.ICommand BackCommand => Category.Parent == null ? null : _categoryFilterButton.BackCommand;

        public string Name { get; }
        public LorladexCategoryViewModel Category { get; }
        public List<CategorySelectionOptionViewModel> Items { get; }
        public bool HasChildren => Items.Any();
        /// <summary>
        /// The setter ignores assignments, so the state follows only the owner's SelectedCategory
        /// and HideSelectedCategory.
        /// </summary>
        public bool IsSelected { get => !_categoryFilterButton.HideSelectedCategory && _categoryFilterButton.SelectedCategory == this; set { } }

        public CategorySelectionOptionViewModel(LorladexCategoryViewModel category, LorladexCategoriesCache cache, OnlineGridsCategorySelectionViewModel categoryFilterButton, string nameOverride = null)
        {
            Category = category;
            Name = nameOverride ?? Category.DisplayName;
            _categoryFilterButton = categoryFilterButton;

            AddDisposableEventHandler(h => _categoryFilterButton.HideSelectedCategoryChanged += h,
                                      h => _categoryFilterButton.HideSelectedCategoryChanged -= h,
                                      (s, e) => NotifyOfPropertyChange(nameof(IsSelected)));

            // Children are built only when a cache is given, and only from Topic categories. Each
            // child reuses the same cache and owner.
            Items = cache != null
                        ? Category.GetAllCategories(cache, false, CategoryType.Topic)
                                  .Select(c => AddDisposable(new CategorySelectionOptionViewModel(c, cache, _categoryFilterButton)))
                                  .ToList()
                        : new List<CategorySelectionOptionViewModel>();
            // The extra entry is built with a null cache, so it has no items and stays a leaf. The
            // root gets one even when it has no children.
            if (Items.Any() || (category.Parent == null && cache != null))
            {
                var title = Category.Parent == null ? StringTranslator.T("Featured", "Add Grid Set Window") : string.Format(StringTranslator.T("All {0}", "Add Grid Set Window"), Name);
                Items.Insert(0, AddDisposable(new CategorySelectionOptionViewModel(Category, null, _categoryFilterButton, title)));
            }
        }
    }
}
