/*
 * Defines the whiteboard command and live cell identifiers for the offline web browser plug-in.
 */
namespace SyreVan.Grids.Storage.PlugIns.OfflineWebBrowser
{
    #region Constants

    public static class OfflineWebBrowserConstants
    {
        /// <summary>
        /// nameof turns the identifier into the text "OfflineWebBrowser" at compile time. Renaming
        /// it therefore renames every ID below; for example, ClearCommandId becomes the new name
        /// plus ".Clear".
        /// </summary>
        public const string OfflineWebBrowserPlugInID = nameof(OfflineWebBrowser);
        private const string ID = OfflineWebBrowserPlugInID;
        internal const string SetColourCommandId = ID + ".Colour";
        internal const string SetPenThicknessCommandId = ID + ".Thickness";
        internal const string SaveCommandId = ID + ".Save";
        internal const string ClearCommandId = ID + ".Clear";
        internal const string UndoCommandId = ID + ".Undo";
        internal const string WhiteboardLiveCellId = ID + ".Whiteboard";
    }

    #endregion Constants
}
