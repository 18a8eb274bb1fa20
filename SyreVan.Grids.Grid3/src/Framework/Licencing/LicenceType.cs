namespace SyreVan.Grids.Grid3.Framework.Licencing
{
	using SyreVan.Translation;

	/// <summary>
	/// Represents types of licences that exist.
	/// </summary>
	public enum LicenceType
	{
		[Translate("Software", "User Window")]
		Software = 0,

		[Translate("Symbol Libraries", "User Window")]
		SymbolLibrary = 1,

		[Translate("Voices", "User Window")]
		Voice = 2,

		[Translate("Grid Sets", "User Window")]
		GridSet = 3
	}
}
