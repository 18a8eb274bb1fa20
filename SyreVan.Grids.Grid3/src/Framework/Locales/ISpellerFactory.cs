namespace SyreVan.Grids.Grid3.Framework.Locales
{
	using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
	using SyreVan.Text.TextProcessing.Speller;

	/// <summary>
	/// Defines a factory that assesmble locales to create spellers for a language
	/// </summary>
	public interface ISpellerFactory
	{
		ISpeller CreateSpeller(Locale locale, UserViewModel user);
	}
}
