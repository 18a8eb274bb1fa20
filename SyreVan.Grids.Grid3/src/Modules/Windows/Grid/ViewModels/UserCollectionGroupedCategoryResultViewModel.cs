/*
 * Variant of the Users category that creates grouped user categories instead of plain ones for
 * each user, inheriting everything else, including the order in which users are listed.
 */
using SyreVan.Grids.Grid3.Modules.GridExplorer;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels.GridBrowser;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels
{
    public class UserCollectionGroupedCategoryResultViewModel : UserCollectionCategoryResultViewModel
    {
        public UserCollectionGroupedCategoryResultViewModel(GridSetFolderCategoryResultViewModel.CreateResultDelegate createResultFunc) : base(createResultFunc)
        {
        }

        /// <summary>
        /// Invoked from the base constructor once per listed user; each grouped category owns its
        /// own archive collection, registered for disposal with this category.
        /// </summary>
        protected override UserCategoryResultViewModel CreateNewUserCategoryResultViewModel(GridSetFolderCategoryResultViewModel.CreateResultDelegate createResultFunc, UserViewModel user)
        {
            return new UserGroupedCategoryResultViewModel(AddDisposable(new GridSetArchiveCollection(user)), user, this, createResultFunc);
        }
    }
}
