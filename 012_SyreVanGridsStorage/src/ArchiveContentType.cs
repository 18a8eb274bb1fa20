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
    }
}
