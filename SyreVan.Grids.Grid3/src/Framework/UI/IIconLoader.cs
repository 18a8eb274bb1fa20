namespace SyreVan.Grids.Grid3.Framework.UI
{
	using SyreVan.Symbols;

	/// <summary>
	/// Defines a mechanism that retrieves grid symbols or standard icons from a separate library of symbols in a specific format.
	/// </summary>
	public interface IIconLoader
	{
		object LoadIcon(IconName icon);

		ISymbol LoadSymbol(IconName icon);

		ISymbol LoadLanguageSymbol(string language);
	}
}
