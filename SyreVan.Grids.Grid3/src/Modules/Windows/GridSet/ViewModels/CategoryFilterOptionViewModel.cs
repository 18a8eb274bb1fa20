/*
 * Models one choice in a category filter: either an "All ..." entry for a whole category type or a
 * single category. All options share one selection collection that the caller passes in.
 * IsSelected reads membership of that collection, and every option listens to its changes, so
 * selecting one option refreshes all the others. Options are grouped by the translated type name,
 * and selecting one first removes the others in its group, which leaves at most one selected
 * option per group.
 */
using System.Linq;
using SyreVan.Collections.Generic;
using SyreVan.ComponentModel;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    public class CategoryFilterOptionViewModel : ViewModelBase
    {
        private readonly BulkChangeObservableCollection<CategoryFilterOptionViewModel> _selectedFilters;

        public string Name { get; }
        public string Slug { get; }
        public string CategoryGroup { get; }
        public CategoryType CategoryType { get; }
        public int CategoryTypeSortOrder { get; }
        public int SortOrder { get; }

        /// <summary>
        /// Builds the heading option for a whole category type, so Slug stays null and SortOrder
        /// stays 0.
        /// </summary>
        public CategoryFilterOptionViewModel(CategoryType categoryType, BulkChangeObservableCollection<CategoryFilterOptionViewModel> selectedFilters)
            : this(selectedFilters)
        {
            CategoryType = categoryType;
            CategoryGroup = EnumTranslator.GetTranslation(categoryType);
            CategoryTypeSortOrder = GetCategoryTypeOrder(categoryType);
            Name = GetCategoryTypeHeading(categoryType);
            _selectedFilters = selectedFilters;
        }

        /// <summary>
        /// Topic and any type not listed both get the "All Categories" heading.
        /// </summary>
        private string GetCategoryTypeHeading(CategoryType categoryType)
        {
            switch (categoryType)
            {
                case CategoryType.Topic: return StringTranslator.T("All Categories", "Add Grid Set Window");
                case CategoryType.Symbol: return StringTranslator.T("All Symbols", "Add Grid Set Window");
                case CategoryType.Licence: return StringTranslator.T("All Licences", "Add Grid Set Window");
                case CategoryType.Platform: return StringTranslator.T("All Platforms", "Add Grid Set Window");
                case CategoryType.Input: return StringTranslator.T("All Access Methods", "Add Grid Set Window");
                default: return StringTranslator.T("All Categories", "Add Grid Set Window");
            }
        }

        public CategoryFilterOptionViewModel(LorladexCategoryViewModel category, BulkChangeObservableCollection<CategoryFilterOptionViewModel> selectedFilters)
            : this(selectedFilters)
        {
            Name = category.Caption;
            Slug = category.Category.Slug;
            CategoryType = category.Category.CategoryType;
            CategoryGroup = EnumTranslator.GetTranslation(CategoryType);
            CategoryTypeSortOrder = GetCategoryTypeOrder(CategoryType); 
            SortOrder = category.SortOrder;
        }

        /// <summary>
        /// Ranks each type by a fixed number: for example, Licence ranks 2 after Topic and Symbol,
        /// and any type not listed ranks 5, after all the listed ones.
        /// </summary>
        private static int GetCategoryTypeOrder(CategoryType categoryType)
        {
            switch (categoryType)
            {
                case CategoryType.Topic: return 0;
                case CategoryType.Symbol: return 1;
                case CategoryType.Licence: return 2;
                case CategoryType.Platform: return 3;          
                case CategoryType.Input: return 4;                
                default: return 5;
            }
        }

        /// <summary>
        /// Both public constructors chain here, so every option listens to the shared collection.
        /// Any add or remove raises IsSelected on every option, because any of them may have gained
        /// or lost membership.
        /// </summary>
        private CategoryFilterOptionViewModel(BulkChangeObservableCollection<CategoryFilterOptionViewModel> selectedFilters)
        {
            _selectedFilters = selectedFilters;
            AddDisposableEventHandler(h => _selectedFilters.CollectionChanged += h,
                                      h => _selectedFilters.CollectionChanged -= h,
                                      (s, e) => NotifyOfPropertyChange(nameof(IsSelected)));
        }

        public bool IsSelected 
        { 
            get => _selectedFilters.Contains(this); 
            // Groups are matched on CategoryGroup, so an "All Symbols" option and a single symbol
            // option replace each other. Assigning false leaves the collection unchanged, but the
            // notification is still raised.
            set
            {
                if (value)
                {
                    // We know we are unselecting a similar type, so we can just remove it all and add the new one
                    _selectedFilters.RemoveRange(_selectedFilters.Where(f => f.CategoryGroup == CategoryGroup).ToList());
                    _selectedFilters.Add(this);
                }
                NotifyOfPropertyChange(nameof(IsSelected));
            }
        }
    }
}
