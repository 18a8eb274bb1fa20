namespace SyreVan.Grids.Grid3.Framework.Locales
{
	/// <summary>
	/// Defines types of casing that may be applied to text
	/// </summary>
	public enum Casing
	{
		LowerCase,
		UpperCase,
		SentenceCase,
	}
}
