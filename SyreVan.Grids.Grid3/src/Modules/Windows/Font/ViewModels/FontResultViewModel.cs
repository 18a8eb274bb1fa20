/*
 * Search result for one font family, using the name as both item and text, with the caption
 * hidden.
 */
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;

namespace SyreVan.Grids.Grid3.Modules.Windows.Font.ViewModels
{
	public class FontResultViewModel : SearchResultViewModel<string>
	{
		public override bool ShowCaption
		{
			get
			{
				return false;
			}
		}

		public FontResultViewModel(string fontFamily)
			: base(fontFamily, null, fontFamily, null)
		{
		}
	}
}
