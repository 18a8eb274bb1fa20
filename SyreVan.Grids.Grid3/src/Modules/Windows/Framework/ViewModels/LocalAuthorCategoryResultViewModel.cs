/*
 * Category result for the app's current user as author, named after that user, shown with the
 * user's image bytes and having no slug.
 */
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

public class LocalAuthorCategoryResultViewModel : GridSetCategoryResultViewModelBase
{
	public LocalAuthorCategoryResultViewModel() : base(GridApp.User.Name, null, 0, null)
	{
		ImageSymbol = new ContactSymbol(GridApp.User.ImageBytes);
	}
}
