/*
 * Names the kinds of archive content that IDataStore resolves into collections, folders and paths.
 * Aliases share the value of the member they follow the equals sign for, so switches and
 * comparisons cannot tell them apart, and Enum.ToString may report either name.
 */
namespace SyreVan.Grids.Storage
{
    public enum ArchiveContentType
    {
        Symbols,
        Sounds,
        Locale,
        Users,
        RemoteEditors,
        MyPictures,
        MyVideos,
        Recordings,
        Temp,
        TempGridSets,
        TempAccessories,
        ZWave,
        EnvironmentControlAccessories,
        Firmware,
        CEFBrowserCacheRoot,
        AccessibleAppsJavaScriptCache,
        AccessibleAppsJavaScriptDevelopment,
        CEFBrowserUserDataRoot,
        WebView2BrowserCacheRoot,
        OAuthTokenCache,
        OfflineWebBrowserApp,
        /// <summary>
        /// These continue the implicit numbering, GridSets = 21 through MessageVocalizationTemp =
        /// 31, so FileSystem = 32 below follows on without a gap or overlap.
        /// </summary>
        GridSets, Modules, OnDemand, Accounts, RemoteFiles, Periodicals, Logs, Editee, EnvControlAccessoryRemoteSettings, MessageBank, MessageVocalizationTemp,
        Locales = Locale, TemporaryGridSets = TempGridSets, EnvControlAccessorySettings = EnvironmentControlAccessories, User = Users, UserSettings = Users,
        Images = MyPictures, OfflineWebBrowserCache = OfflineWebBrowserApp, RecordingSound = Recordings, Symbol = Symbols, Video = MyVideos, FileSystem = 32, Grid3 = 33, UserBackup = 34,
        GridSet = 35 // the current user's grid sets (GridSets: the computer's)
    }
}
