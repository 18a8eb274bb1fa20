/*
 * Chooses the next page when the user picks a local grid set to share, wrapping the pick as a
 * SharedGridSetResultViewModel. A grid set that is already shared goes straight to the parent
 * tab's details. Any other grid set goes to the category page first, which then continues to the
 * details.
 */
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.SharedGridSets.ViewModels
{
    public class SelectGridSetToShareTabViewModel : SelectOnlineGridSetTabViewModelBase<SharedGridSetResultViewModel>
    {
        public SelectGridSetToShareTabViewModel(BrowserWindowViewModelBase parentWindow, SharedGridSetsTabViewModel parent) : base(parentWindow, parent)
        {
        }

        public override SharedGridSetResultViewModel CreateNewResultInstance(GridSetItemViewModel gridSetItemViewModel) => new SharedGridSetResultViewModel(gridSetItemViewModel);

        public override void OnValidItemSelected(SharedGridSetResultViewModel item)
        {
            // Nothing happens if the parent is not a SharedGridSetsTabViewModel.
            var parentTab = _parent as SharedGridSetsTabViewModel;
            if (parentTab == null)
            {
                return;
            }

            if (item.AlreadyShared)
            {
                // Returns this tab to its root before the parent switches to the details tab.
                GoToRoot(true);
                parentTab.GoToDetailsTab(item);
                return;
            }

            // App categories with continuesToDetailsPage set to true, so OK reads "Next" and the
            // callback opens the details for this item.
            GoToPage(AddDisposable(new EditSharedGridSetCategoriesTabViewModel(item, Window, CategoryType.App, true, () => parentTab.GoToDetailsTab(item))), false);
        }
    }
}
