/*
 * Backup states None, BackingUp and Cancelling; None is zero, the default.
 */
namespace SyreVan.Grids.Grid3.Modules.Windows.User.Models
{
    public enum BackupStatus
    {
        None,
        BackingUp,
        Cancelling
    }
}
