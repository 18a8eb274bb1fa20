/*
 * Per-user content kinds passed together with a user to IDataStore.
 */
namespace SyreVan.Grids.Storage
{
    public enum ArchiveUserContentType
    {
        GridBundle,
        UserContacts,
        UserMessages,
        CEFUserBrowserCache,
        WebView2UserBrowserCache,
        Calibrations,
        GridSets, Phrases,
        GridSet = GridSets, ContactCacheSettings = UserContacts, MessagesCache = UserMessages,
        GridSetArchive = GridSets,
        /// <summary>
        /// Instance = 8 follows Phrases (7), so these explicit numbers continue the implicit
        /// sequence.
        /// </summary>
        Instance = 8, ReportLog = 9, User = 10
    }
}
