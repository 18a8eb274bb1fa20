namespace SyreVan.Grids.Grid3.Framework.Locales
{
	using System;
	using System.Collections.Generic;
	using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
	using SyreVan.Grids.Storage.Grid3;
	using SyreVan.IO;
	using SyreVan.Symbols.Indexing;
	using SyreVan.Text;
	using SyreVan.Text.TextProcessing.Grammar;
	using SyreVan.Text.TextProcessing.Symboliser;

	/// <summary>
	/// Defines a language-specific locale that comes with its own speller, predictor, and picture library, etc.,
	/// which often are applied specifically to the current user.
	/// </summary>
	public interface ILocale
	{
		string IsoLanguageCode { get; }

		string Name { get; }

		Dictionary<string, IPictureSearchSource[]> PictureCategories { get; }

		IPictureSearchService PictureSearch { get; }

		UserLanguageSettings.UserLanguage Settings { get; }

		SingleValueIndex SoundNames { get; }

		Nouner Nouner { get; }

		Verber Verber { get; }

		string ChangeCase(string text, Casing casing);

		void EnsureSettings();

		IArchiveEntry GetRedirectedEntry(string folderName, string entryName);

		IArchiveFolder GetRedirectedFolder(string name);

		UserLanguageSettings.UserLanguage GetSettings(UserViewModel user);

		void GetStandardSettings<T>(string name, Action<T> callback)
			where T : SyreVan.Grids.Storage.Common.Serialization.SerializableBase<T>, new();

		LocaleStringComparer GetStringComparer(bool ignoreWhiteSpace, bool ignoreCase);
	}
}
