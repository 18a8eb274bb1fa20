namespace SyreVan.Grids.Grid3.Framework.Translation
{
	using System;
	using System.Globalization;
	using System.Linq;
	using SyreVan.Grids.Grid3.Framework.Locales;

	/// <summary>
	/// The language the program speaks to the user in: the computer's display language where a locale of it is
	/// installed, else the user's first active language, else the first installed locale. Asked for the language of a
	/// single open grid set, it answers with that grid set's language where it is installed.
	/// </summary>
	public sealed class TranslationService : ITranslationService
	{
		public string DesiredUICultureName => CultureInfo.CurrentUICulture.Name;

		public Locale GetUiLocale(bool singleGridSetLanguageIfPresent = false)
		{
			var locales = GridApp.Locales;
			if (singleGridSetLanguageIfPresent && GridApp.CurrentGridSet?.Settings.Language is string gridSetLanguage && locales.TryGetValue(gridSetLanguage, out var gridSetLocale))
				return gridSetLocale;
			if (!string.IsNullOrEmpty(DesiredUICultureName) && locales.TryGetValue(DesiredUICultureName, out var uiLocale))
				return uiLocale;
			var userLanguage = GridApp.User?.Settings.Languages.Where(l => l.IsActive).Select(l => l.Language).FirstOrDefault(locales.ContainsKey);
			return userLanguage != null ? locales[userLanguage] : locales.Values.FirstOrDefault();
		}
	}
}
