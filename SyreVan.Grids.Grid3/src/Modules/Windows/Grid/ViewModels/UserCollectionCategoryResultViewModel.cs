/*
 * Builds a Users category whose children are one category per user, each backed by that user's
 * grid set archive collection. When the app's current user is remote, that user comes first,
 * followed by the local users. The per-user category comes from a virtual factory so a subclass
 * can change its type.
 */
using System.Collections.Generic;
using System.Linq;
using SyreVan.Grids.Grid3.Modules.GridExplorer;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels.GridBrowser;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels
{
    public class UserCollectionCategoryResultViewModel : CategoryResultViewModelBase
    {
        private static string Title
        {
            get { return StringTranslator.T("Users", "Grid Explorer"); }
        }

        public UserCollectionCategoryResultViewModel(GridSetFolderCategoryResultViewModel.CreateResultDelegate createResultFunc)
            : base(Title, Title, Title, 0, (ISymbol)null, null)
        {
            var users = new List<UserViewModel>();

            //add remote user - where we're getting the grid from
            if (GridApp.User.IsRemoteUser)
            {
                users.Add(GridApp.User);
            }

            //add the local users
            users.AddRange(GridApp.Users);

            //add user category for each user
            foreach (var user in users)
            {
                // The virtual factory runs inside this base constructor, so an override executes
                // before any derived constructor body.
                Model.Add(CreateNewUserCategoryResultViewModel(createResultFunc, user));
            }
        }

        protected virtual UserCategoryResultViewModel CreateNewUserCategoryResultViewModel(GridSetFolderCategoryResultViewModel.CreateResultDelegate createResultFunc, UserViewModel user)
        {
            // The archive collection is registered for disposal with this category, which
            // therefore owns it for its lifetime.
            return new UserCategoryResultViewModel(AddDisposable(new GridSetArchiveCollection(user)), user, this, createResultFunc);
        }
    }
}
