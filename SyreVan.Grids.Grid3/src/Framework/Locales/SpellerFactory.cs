namespace SyreVan.Grids.Grid3.Framework.Locales
{
	using SpellChecker;
	using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
	using SyreVan.Text.TextProcessing.Speller;

	/// <summary>
	/// Makes the spell checker of a language from the dictionary its locale holds (spelling/&lt;locale&gt;.dic and .aff);
	/// a language without a dictionary is not spell checked.
	/// </summary>
	public sealed class SpellerFactory : ISpellerFactory
	{
		public ISpeller CreateSpeller(Locale locale, UserViewModel user)
		{
			var dictionary = locale.GetRedirectedEntry("spelling", locale.Name + ".dic");
			var affix = locale.GetRedirectedEntry("spelling", locale.Name + ".aff");
			if (dictionary == null || affix == null)
				return null;

			using (var dictionaryStream = dictionary.Read())
			using (var affixStream = affix.Read())
			{
				return new HunspellSpeller(dictionaryStream, affixStream);
			}
		}
	}
}
