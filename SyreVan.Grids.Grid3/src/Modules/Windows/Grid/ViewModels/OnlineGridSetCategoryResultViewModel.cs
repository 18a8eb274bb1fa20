/*
 * Wraps an online grid set result as a category entry. It passes the result's caption for all
 * three text arguments of the base constructor, along with the image the result has at
 * construction time, and hides the caption.
 */
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.GridSet.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.Grid.ViewModels
{
	public class OnlineGridSetCategoryResultViewModel : CategoryResultViewModelBase
	{
		public OnlineGridSetResultViewModelBase Result { get; private set; }

		public override bool ShowCaption => false;

		public OnlineGridSetCategoryResultViewModel(OnlineGridSetResultViewModelBase result, CategoryResultViewModelBase parent)
			: base(result.Caption, result.Caption, result.Caption, 0, result.ImageSymbol, parent)
		{
			Result = result;
		}
	}
}
