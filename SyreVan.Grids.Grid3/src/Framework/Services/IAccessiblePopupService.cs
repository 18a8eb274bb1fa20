namespace SyreVan.Grids.Grid3.Framework.Services
{
	using SyreVan.Grids.Grid3.Modules.Windows.Notifications.ViewModels;
	using SyreVan.Symbols;

	public interface IAccessiblePopupService
	{
		AccessibleMessageBoxResult ShowAccessibleMessageBox(string message, string title, string? styleKey = null, ISymbol? icon = null, AccessibleMessageBoxButtons buttons = AccessibleMessageBoxButtons.Ok, AccessibleMessageBoxResult defaultResult = AccessibleMessageBoxResult.None);

		/// <summary>
		/// Toggles display of the grid display ruler, and remembers setting.
		/// </summary>
		void ToggleDisplayPositionGuide();
	}
}
