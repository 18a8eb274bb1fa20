/*
 * Gives each user and locale separate files for phrases, prediction words and the recordings
 * index. Each file sits in the data store's folder for its content type, user and locale name, and
 * GetFile creates that folder when needed.
 */
namespace SyreVan.Grids.Grid3.Framework.Locales
{
	using System.IO;
	using SwiftKey;
	using SyreVan.Grids.Grid3.Framework.Licencing;
	using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
	using SyreVan.Grids.Storage;
	using SyreVan.Text.MessageBanking;
	using SyreVan.Text.Phrases;
	using SyreVan.Text.TextProcessing.Predictor;

	/// <summary>
	/// Makes each user's language stores, kept in the user's folder for the language: the phrases the user has said,
	/// the word predictor's learnt words and the index of the user's recorded messages.
	/// </summary>
	public sealed class LocaleFactory : ILocaleFactory
	{
		private readonly IProductLicenceManager _licenceManager;

		public LocaleFactory(IProductLicenceManager licenceManager)
		{
			_licenceManager = licenceManager;
		}

		public IPhraseRepository CreatePhraseRepository(Locale locale, UserViewModel user)
		{
			return new PhraseRepository(GetFile(ArchiveLanguageContentType.Phrases, locale, user, "phrases.db"));
		}

		public IPredictor CreatePredictor(Locale locale, UserViewModel user)
		{
			return new WordFrequencyPredictor(GetFile(ArchiveLanguageContentType.Prediction, locale, user, "words.txt"));
		}

		public IMessageBankRepository CreateMessageBankRepository(Locale locale, UserViewModel user)
		{
			// The voice banking licence is fetched through a callback, so it is read when the
			// repository asks for it, not when the repository is made.
			return new MessageBankRepository(GetFile(ArchiveLanguageContentType.RecordingsIndex, locale, user, "recordings.db"),
				() => _licenceManager.GetVoiceBankingLicence(locale.Name));
		}

		public IMessageBankRepository CreateDummyMessageBankRepository()
		{
			// The dummy repository is given no file path.
			return new DummyMessageBankRepository();
		}

		private static string GetFile(ArchiveLanguageContentType contentType, Locale locale, UserViewModel user, string fileName)
		{
			using (var folder = GridApp.DataStore.GetArchiveCollectionFolder(contentType, user, locale.Name))
			{
				// CreateDirectory does nothing when the folder already exists; only the path is
				// returned, after the folder object is disposed.
				Directory.CreateDirectory(folder.FullName);
				return Path.Combine(folder.FullName, fileName);
			}
		}
	}
}
