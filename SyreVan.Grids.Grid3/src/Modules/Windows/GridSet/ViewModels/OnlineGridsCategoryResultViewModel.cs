/*
 * Shows an online grids bundle category as a result entry, taking its name, slug and order from
 * the category. The image is chosen in a fixed order of preference: a logo downloaded through the
 * client, then the category's image, then its inverted image tinted with the category colour.
 */
using System.Threading.Tasks;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Framework.Symbols;
using SyreVan.Grids.Storage.Synchronisation;
using SyreVan.Grids.Storage.Synchronisation.OnlineGrids;
using SyreVan.Symbols;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;

public class OnlineGridsCategoryResultViewModel : GridSetCategoryResultViewModelBase
{
    private readonly Color _symbolColor;
    public OnlineGridsGridBundleCategory Category { get; }
    public override bool IsSystemCategory => Category.IsSystemCategory;
    public override Color SymbolColor => _symbolColor;

    public OnlineGridsCategoryResultViewModel(OnlineGridsGridBundleCategory category, OnlineGridsClient client = null,
        CategoryResultViewModelBase parent = null)
        : base(category.Name, category.Slug, category.AddGridSetOrder, parent)
    {
        Category = category;

        // The logo path needs both a logo and a client. It shows a light-grey placeholder and
        // fetches the logo in the background with the inherited cancellation token, replacing the
        // symbol only if the fetch ran to completion, so a failed or cancelled fetch leaves the
        // placeholder.
        if (Category.Logo is not null && client is not null)
        {
            ImageSymbol = LorladexCategoryViewModel.LoadingPlaceholderSymbol;
            this._symbolColor = Colors.LightGray;
            _ = Task.Run(() =>
                OnlineGridsImageCache.GetCategoryLogo(client, category, _cancellationTokenSource.Token).ContinueWith(task =>
                {
                    if (task.Status == TaskStatus.RanToCompletion)
                        ImageSymbol = new DataSymbol(task.Result, ".bmp");
                }));
        }
        else if (Category.Image is not null)
        {
            ImageSymbol = Category.Image;
            this._symbolColor = category.Color;
        }
        else if (Category.InvertedImage is not null)
        {
            // In this branch the symbol colour field keeps its default value; when the category
            // has no image of any kind, this constructor does not set ImageSymbol.
            ImageSymbol = new CategorySymbol(Category.InvertedImage, Category.Color);
        }
    }
}
