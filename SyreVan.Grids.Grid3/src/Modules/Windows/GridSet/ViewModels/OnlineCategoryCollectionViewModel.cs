/*
 * Holds a snapshot list of categories sorted by SortOrder; OrderBy is stable, so equal sort orders
 * keep their input order.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.ComponentModel;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels
{
    public class OnlineCategoryCollectionViewModel : ViewModelBase
    {
        public List<GridSetCategoryResultViewModelBase> Collection { get; private set; }

        public OnlineCategoryCollectionViewModel(IEnumerable<GridSetCategoryResultViewModelBase> collection)
        {
            this.Collection = new List<GridSetCategoryResultViewModelBase>(collection.OrderBy((c) => c.SortOrder));
        }
    }
}
