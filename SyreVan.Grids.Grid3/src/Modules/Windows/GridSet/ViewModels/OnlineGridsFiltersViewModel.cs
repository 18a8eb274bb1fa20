/*
 * Builds the category filter options for browsing online grids and tracks which ones are selected.
 * The constructor creates one option per distinct category type and one per category. All of them
 * share a single selection collection, and the options are exposed grouped and sorted for binding.
 * The constructor then selects the default option of each filterable type. Additions to the
 * selection raise SelectedFiltersChanged and refresh Name, which counts selections beyond the
 * defaults. The filterable types are all category types except a set that depends on the platform.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using SyreVan.Collections.Generic;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Grids.Grid3.Framework.ComponentModel;
using SyreVan.Services;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    public class OnlineGridsFiltersViewModel : FilterItemViewModelBase
    {
        /// <summary>
        /// Passed to every option created below, so each option and this view model see the same
        /// selection.
        /// </summary>
        private readonly BulkChangeObservableCollection<CategoryFilterOptionViewModel> _selectedFilters;

        public ObservableCollection<CategoryFilterOptionViewModel> Filters { get; }

        public IBindingCollectionView<CategoryFilterOptionViewModel> GroupedItems { get; }

        /// <summary>
        /// Returns a copy, so callers enumerating it are not affected by later selection changes.
        /// </summary>
        public IEnumerable<CategoryFilterOptionViewModel> SelectedFilters => _selectedFilters.ToList();

        public event EventHandler SelectedFiltersChanged;

        public OnlineGridsFiltersViewModel(LorladexCategoryViewModel root, LorladexCategoriesCache cache)
        {
            _selectedFilters = new BulkChangeObservableCollection<CategoryFilterOptionViewModel>();

            // Subscribed before the defaults are added at the end of the constructor, so that
            // first addition also raises SelectedFiltersChanged and a Name change.
            AddDisposableEventHandler<NotifyCollectionChangedEventHandler>(
                h => _selectedFilters.CollectionChanged += h,
                h => _selectedFilters.CollectionChanged -= h,
                (s, e) => OnSelectedFiltersChanged(e));

            var allCategories = root.GetAllCategories(cache, true, CategoryFilterTypes.ToArray()).ToList();

            // One option per distinct category type; in Filters these come before the individual
            // category options.
            var topLevelCategories = allCategories
                .Select(c => c.Category.CategoryType)
                .Distinct()
                .Select(t => new CategoryFilterOptionViewModel(t, _selectedFilters))
                .ToList();

            Filters = new ObservableCollection<CategoryFilterOptionViewModel>(topLevelCategories.Concat(allCategories.Select(c => new CategoryFilterOptionViewModel(c, _selectedFilters))));

            // The view groups by CategoryGroup and sorts by CategoryTypeSortOrder, then by
            // SortOrder within that.
            GroupedItems = ServiceContainer.GlobalInstance.GetService<IBindingCollectionViewFactory>().Create<ObservableCollection<CategoryFilterOptionViewModel>, CategoryFilterOptionViewModel>(Filters);
            GroupedItems.SetGroupDescription(s => s.CategoryGroup);

            GroupedItems.AddSortDescription(s => s.CategoryTypeSortOrder);
            GroupedItems.AddSortDescription(s => s.SortOrder);

            // Must run after Filters is assigned, because DefaultFilters searches Filters.
            _selectedFilters.AddRange(DefaultFilters, bulkChange: false);
        }

        public override string Name
        {
            get
            {
                var defaultFilters = DefaultFilters.ToList();

                // For example, with the defaults plus two more options selected the count is 2 and
                // the name reads "Filters (2)"; with only the defaults selected it is plain
                // "Filters".
                var selectedFilterCount = _selectedFilters.Where(f => !defaultFilters.Contains(f)).Count();

                if (selectedFilterCount > 0)
                {
                    return string.Format(StringTranslator.T("Filters ({0})", "Add Grid Set Window"), selectedFilterCount);
                }

                return StringTranslator.T("Filters", "Add Grid Set Window");
            }
        }

        private void OnSelectedFiltersChanged(NotifyCollectionChangedEventArgs args)
        {
            // Changes that add nothing, such as pure removals, return here without raising the
            // event or refreshing Name.
            if (args.NewItems == null)
            {
                return;
            }

            SelectedFiltersChanged?.Invoke(this, EventArgs.Empty);

            NotifyOfPropertyChange(nameof(Name));
        }

        private IEnumerable<CategoryFilterOptionViewModel> DefaultFilters
        {
            get
            {
                // Yields one entry per filterable type: the first option of that type whose slug
                // equals the cache's default slug for it, or null when none matches.
                return CategoryFilterTypes.Select(type => Filters
                        .Where(f => f.CategoryType == type)
                        .FirstOrDefault(f => f.Slug == LorladexCategoriesCache.GetDefaultCategorySlug(type)));
            }
        }

        private static IEnumerable<CategoryType> ExcludedCategoryTypes
        {
            get
            {
                // Collection is excluded on every platform; on macOS desktop Therapy is excluded
                // as well.
                return PlatformUtility.PlatformType == PlatformType.MacOsDesktop
                    ? new[]
                    {
                        CategoryType.Collection,
                        CategoryType.Therapy
                    }
                    : new[] 
                    {
                        CategoryType.Collection
                    };
            }
        }

        /// <summary>
        /// Recomputed on each access from all CategoryType values, minus the excluded ones.
        /// </summary>
        private static IEnumerable<CategoryType> CategoryFilterTypes => Enum.GetValues(typeof(CategoryType)).OfType<CategoryType>().Except(ExcludedCategoryTypes);
    }
}
