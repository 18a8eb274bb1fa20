/*
 * Chooses the tab passed to ShowUsersWindow; Default is zero.
 */
namespace SyreVan.Grids.Grid3.Modules.Windows.Framework.Services
{
    public enum UsersWindowTab
    {
        Default,
        Users,
        RemoteEditing
    }
}
