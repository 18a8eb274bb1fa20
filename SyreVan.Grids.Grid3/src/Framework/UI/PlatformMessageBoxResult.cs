/*
 * Button sets a platform message box can show, and the results it can return.
 */
namespace SyreVan.Grids.Grid3.Framework.UI;

public enum PlatformMessageBoxButton
{
    OK,
    OKCancel,
    YesNoCancel,
    YesNo,
    DestructiveYesCancel
}

public enum PlatformMessageBoxResult
{
    None,
    OK,
    Cancel,
    Yes,
    No
}
