/*
 * Search-result view model for an accessible-apps command thumbnail that adds a background colour
 * for display. It also exposes the group name as its category name.
 */
using SyreVan.Annotations;
using SyreVan.Common;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Storage.PlugIns.WebBrowser.AccessibleApps.Models;
using SyreVan.Symbols;

namespace SyreVan.Grids.Grid3.Modules.Windows.Command.ViewModels
{
	public class JavaScriptCommandDefinitionThumbnailViewModel : SearchResultViewModel< AccessibleAppsCommand >, IHasCategoryName
	{
		public Color BackgroundColor { [UsedImplicitly] get; }
		public string CategoryName { get; }

		public JavaScriptCommandDefinitionThumbnailViewModel( string caption, ISymbol imageSymbol, AccessibleAppsCommand model, Color background, string groupName = null ) : base( caption, imageSymbol, model, groupName )
		{
			this.BackgroundColor = background;
			// The same groupName is passed to the base constructor and also kept as CategoryName,
			// so both read null when no group is given.
			this.CategoryName = groupName;
		}
	}
}
