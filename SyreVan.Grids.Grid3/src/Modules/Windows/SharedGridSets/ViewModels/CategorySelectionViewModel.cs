/*
 * Builds a tree of selectable category nodes from online categories and keeps each node's symbol
 * in step with the category it wraps. The static factory turns the searchable online children of a
 * root, filtered by cache and category type, into nodes. Each node's constructor does the same for
 * its own category, so the tree below the top level is built recursively and eagerly. Every node
 * gets the same selectedCategories collection, so selections anywhere in the tree land in one
 * shared list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using SyreVan.Collections.Generic;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;

namespace SyreVan.Grids.Grid3.Modules.Windows.SharedGridSets.ViewModels
{
    public class CategorySelectionViewModel : SelectableTreeCategoryViewModel<LorladexCategoryViewModel>
    {
        public override bool ShowCaption => false;

        public Common.Color SymbolColor => Model.SymbolColor;

        public Common.Color Background => Model.Background;

        public Common.Color Border => Model.Border;

        public static IEnumerable<CategorySelectionViewModel> CreateRootCategorySelectionViewModels(
            LorladexCategoryViewModel root,
            LorladexCategoriesCache cache,
            BulkChangeObservableCollection<SelectableTreeCategoryViewModel<LorladexCategoryViewModel>> selectedCategories,
            CategoryType categoryType)
        {
            // The result is deferred, so each enumeration builds a fresh set of nodes. Nodes with
            // more children come first and ties fall back to the category's SortOrder; a node with
            // 3 children precedes one with 0 whatever their SortOrder.
            return root
                .GetSearchableOnlineCategories(cache, categoryType)
                .Select(c => new CategorySelectionViewModel(c, cache, selectedCategories, categoryType))
                .OrderByDescending(c => c.Children.Count())
                .ThenBy(c => c.Model.SortOrder);
        }

        private CategorySelectionViewModel(
            LorladexCategoryViewModel category,
            LorladexCategoriesCache cache,
            BulkChangeObservableCollection<SelectableTreeCategoryViewModel<LorladexCategoryViewModel>> selectedCategories,
            CategoryType categoryType)
            : base(category.Caption, category.ImageSymbol, category, selectedCategories,
                   category.GetSearchableOnlineCategories(cache, categoryType).Select(c => new CategorySelectionViewModel(c, cache, selectedCategories, categoryType)).ToList())
        {
            AddDisposableEventHandler<PropertyChangedEventHandler>(h => category.PropertyChanged += h, h => category.PropertyChanged -= h, OnCategoryPropertyChanged);
        }

        private void OnCategoryPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // nameof(ImageSymbol) gives this view model's property name, which matches the model's
            // because both share it. Other property changes are ignored, while the colour
            // properties read Model afresh on each access.
            if (e.PropertyName is nameof(ImageSymbol) && sender is LorladexCategoryViewModel svm)
                ImageSymbol = svm.ImageSymbol;
        }
    }
}
