namespace SyreVan.Grids.Grid3.Framework.Translation
{
	using SyreVan.Grids.Grid3.Framework.Locales;

	/// <summary>
	/// Defines a service that returns information on translation.
	/// </summary>
	public interface ITranslationService
	{
		/// <summary>
		/// Gets the chosen UI <see cref="Locale"/> from the user's configuration settings.
		/// </summary>
		/// <returns>The configured UI <see cref="Locale"/>.</returns>
		Locale GetUiLocale(
			bool singleGridSetLanguageIfPresent = false);

		string DesiredUICultureName { get; }
	}
}
