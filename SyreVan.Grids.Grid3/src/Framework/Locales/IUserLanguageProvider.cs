/*
 * Exposes the current user's language settings through one read-only property.
 */
namespace SyreVan.Grids.Grid3.Framework.Locales
{
	using SyreVan.Grids.Storage.Grid3;

	public interface IUserLanguageProvider
	{
		UserLanguageSettings.UserLanguage UserLanguage { get; }
	}
}
