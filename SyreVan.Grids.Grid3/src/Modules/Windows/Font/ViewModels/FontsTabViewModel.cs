/*
 * Fonts tab of a browser window: it lists each font family from GalleryFactory whose name contains
 * the search text, ignoring case under the current UI culture, or every family when the text is
 * blank. Each family is wrapped in a FontResultViewModel, and the constructor builds the search
 * bar and runs a first search at once.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Translation;

namespace SyreVan.Grids.Grid3.Modules.Windows.Font.ViewModels
{
	public class FontsTabViewModel : BrowserTabViewModelBase
	{
		public override string Name
		{
			get
			{
				return StringTranslator.T("Fonts", "Grid Editor");
			}
		}

		public override bool CanScroll
		{
			get
			{
				return false;
			}
		}

		public FontsTabViewModel(BrowserWindowViewModelBase window) : base(window)
		{
			SearchBar = new SearchBarViewModel(this, true, string.Empty, false);
			Search( true );
		}

		protected override void Search(CancellationToken cancellationToken)
		{
			var searchText = SearchBar.SearchText;
			
			ResultPanel.Add(cancellationToken, GalleryFactory.AllFontFamilies.Where(f => string.IsNullOrWhiteSpace(searchText) || CultureInfo.CurrentUICulture.CompareInfo.IndexOf(f, searchText, CompareOptions.IgnoreCase) != -1), 
							  f => new FontResultViewModel(f), false);
		}
	}
}
