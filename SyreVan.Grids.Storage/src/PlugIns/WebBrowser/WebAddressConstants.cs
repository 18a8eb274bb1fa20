/*
 * Defines the address bar identifier "WebAddress.AddressBar" and the go-to-address command
 * identifier "WebAddress.Go".
 */
namespace SyreVan.Grids.Storage.PlugIns.WebBrowser
{
    #region Constants

    public static class WebAddressConstants
    {
        public const string WebAddressPlugInID = "WebAddress";
        private const string ID = WebAddressPlugInID;
        public const string WebBrowserAddressBarID = ID + ".AddressBar";
        internal const string GoToAddressCommandId = ID + ".Go";
    }

    #endregion Constants
}
