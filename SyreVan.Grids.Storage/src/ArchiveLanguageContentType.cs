/*
 * Per-language content kinds that IDataStore resolves for a user and a language.
 */
namespace SyreVan.Grids.Storage
{
    public enum ArchiveLanguageContentType
    {
        Pictures,
        Prediction,
        Spelling,
        Phrases,
        Recordings,
        RecordingsIndex,
        RecordedMessages = Recordings, MessageBank = Recordings, MessageBankingRecordings = Recordings, LanguageCollection = Recordings, AccessMessages = Recordings,
        /// <summary>
        /// Language = 6 follows RecordingsIndex (5); every alias above equals Recordings (4).
        /// </summary>
        Language = 6,
        Resource = Recordings
    }
}
