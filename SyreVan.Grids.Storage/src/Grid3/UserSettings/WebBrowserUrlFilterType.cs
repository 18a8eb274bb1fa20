/*
 * URL filter mode; Allow equals Whitelist and Block equals Blacklist.
 */
namespace SyreVan.Grids.Storage.Grid3.UserSettings;

public enum WebBrowserUrlFilterType
{
    Blacklist,
    Whitelist,
    Allow = Whitelist, Block = Blacklist
}
