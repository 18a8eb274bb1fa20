/*
 * Builds a grid-set category result for an author, shown with a contact-style image. The public
 * constructor starts with an empty contact image. If the bundle has a photo, it fetches the photo
 * on a background task and puts the bytes into that image when the fetch ends. A shared instance
 * for the built-in author is created on first access and uses a locally loaded icon instead.
 */
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;
using SyreVan.Grids.Storage.Synchronisation;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Services;
using SyreVan.Symbols;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

public class AuthorCategoryResultViewModel : GridSetCategoryResultViewModelBase
{
	private static AuthorCategoryResultViewModel? _lorladex;

	public override string CategoryLabel => string.Format(StringTranslator.T("Created by {0}", "Add Grid Set Window", null, null), DisplayName);

	public AuthorCategoryResultViewModel(OnlineGridsGridBundle gridBundle, OnlineGridsClient client) : base(gridBundle.AuthorName, gridBundle.AuthorSlug, 0, null)
	{
		ContactSymbol imageSymbol = new ContactSymbol(null);
		ImageSymbol = imageSymbol;
		if (gridBundle.AuthorPhoto != null)
		{
			Task.Run(() => OnlineGridsImageCache.GetMemberPhoto(client, gridBundle.AuthorPhoto, _cancellationTokenSource.Token).ContinueWith(delegate(Task<byte[]> task)
			{
				// A faulted or cancelled fetch leaves the empty placeholder in place, because the
				// result is read only after a successful run.
				if (task.Status == TaskStatus.RanToCompletion)
				{
					imageSymbol.InnerSymbol = new DataSymbol(task.Result, ".bmp");
				}
			}));
		}
	}

	private AuthorCategoryResultViewModel(string name, string slug, ISymbol symbol) : base(name, slug, 0, null)
	{
		ImageSymbol = new ContactSymbol(symbol);
	}

	public static AuthorCategoryResultViewModel Lorladex => _lorladex ?? (_lorladex = CreateLorladexAuthor());

	private static AuthorCategoryResultViewModel CreateLorladexAuthor()
	{
		ISymbol symbol = ServiceContainer.GlobalInstance.GetService<IIconLoader>().LoadSymbol(IconName.Lorladex);
		return new AuthorCategoryResultViewModel("Lorladex", "syrevan", symbol);
	}
}
