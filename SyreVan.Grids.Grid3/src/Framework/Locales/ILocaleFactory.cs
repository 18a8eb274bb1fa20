namespace SyreVan.Grids.Grid3.Framework.Locales
{
	using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
	using SyreVan.Text.MessageBanking;
	using SyreVan.Text.Phrases;
	using SyreVan.Text.TextProcessing.Predictor;

	/// <summary>
	/// Defines a factory that will assemble components of a supplied locale
	/// </summary>
	public interface ILocaleFactory
	{
		IPhraseRepository CreatePhraseRepository(Locale locale, UserViewModel user);

		IPredictor CreatePredictor(Locale locale, UserViewModel user);

		IMessageBankRepository CreateMessageBankRepository(Locale locale, UserViewModel user);

		IMessageBankRepository CreateDummyMessageBankRepository();
	}
}
