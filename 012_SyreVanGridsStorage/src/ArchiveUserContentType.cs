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
    }
}
