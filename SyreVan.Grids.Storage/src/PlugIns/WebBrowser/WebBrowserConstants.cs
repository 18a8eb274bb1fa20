/*
 * Defines the web browser identifiers: the page title, favourites and links cells, and commands
 * for back and forward, stopping and reloading, moving between headings and elements, zoom,
 * scrolling, spatial navigation, reading mode, favourites and running or speaking JavaScript. Each
 * value is "WebBrowser." plus a suffix, built at compile time from the private prefix.
 */
namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    #region Constants

    public static class WebBrowserConstants
    {
        public const string WebBrowserPlugInID = "WebBrowser";
        private const string ID = WebBrowserPlugInID;
        public const string WebBrowserPageTitleId = ID + ".PageTitle";
        public const string FavouritesAutoContentID = ID + ".Favourites";
        public const string LinksAutoContentID = ID + ".Links";
        internal const string MoreFavouritesCommandId = ID + ".MoreFavourites";
        internal const string MoreLinksCommandId = ID + ".MoreLinks";
        internal const string NavigateUrlCommandId = ID + ".NavigateUrl";
        internal const string BackCommandId = ID + ".Back";
        internal const string ForwardCommandId = ID + ".Forward";
        internal const string StopCommandId = ID + ".Stop";
        internal const string ReloadCommandId = ID + ".Reload";
        internal const string NextHeadingCommandId = ID + ".NextHeading";
        internal const string PreviousHeadingCommandId = ID + ".PreviousHeading";
        internal const string NextElementCommandId = ID + ".NextElement";
        internal const string PreviousElementCommandId = ID + ".PreviousElement";
        internal const string ActivateElementCommandId = ID + ".ActivateElement";
        /// <summary>
        /// Zoom has four identifiers: a general ".Zoom", ".ZoomIn" and ".ZoomOut", and ".SetZoom".
        /// The scroll identifiers below come one per direction.
        /// </summary>
        internal const string ZoomCommandId = ID + ".Zoom";
        internal const string ZoomInCommandId = ID + ".ZoomIn";
        internal const string ZoomOutCommandId = ID + ".ZoomOut";
        internal const string SetZoomCommandId = ID + ".SetZoom";
        internal const string ScrollUpCommandId = ID + ".ScrollUp";
        internal const string ScrollDownCommandId = ID + ".ScrollDown";
        internal const string ScrollLeftCommandId = ID + ".ScrollLeft";
        internal const string ScrollRightCommandId = ID + ".ScrollRight";
        /// <summary>
        /// Spatial navigation has its own four direction identifiers, separate from the scroll ones
        /// above.
        /// </summary>
        internal const string SpatialNavigateUpCommandId = ID + ".SpatialNavigateUp";
        internal const string SpatialNavigateDownCommandId = ID + ".SpatialNavigateDown";
        internal const string SpatialNavigateLeftCommandId = ID + ".SpatialNavigateLeft";
        internal const string SpatialNavigateRightCommandId = ID + ".SpatialNavigateRight";
        internal const string ReadingModeCommandId = ID + ".ReadingMode";
        /// <summary>
        /// The suffix is ".InsertMobileSite", not ".MobileVersion", so searching by field name
        /// would miss the string.
        /// </summary>
        internal const string MobileVersionCommandId = ID + ".InsertMobileSite";
        internal const string DeleteFavouriteCommandId = ID + ".DeleteFavourite";
        internal const string InsertFavouriteCommandId = ID + ".InsertFavourite";
        internal const string ExecuteJavaScriptCommandId = ID + ".ExecuteJavaScript";
        /// <summary>
        /// The casing of "Javascript" here differs from ExecuteJavaScriptCommandId. Only the suffix
        /// strings matter when identifiers are compared, and those are ".SpeakJavascriptFunction"
        /// and ".ExecuteJavaScript".
        /// </summary>
        internal const string SpeakJavascriptFunctionCommandId = ID + ".SpeakJavascriptFunction";
    }

    #endregion Constants
}
