/*
 * The reason for a removal, passed to IUserManagementUtility.RemoveUser.
 */
namespace SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels
{
  public enum RemoveUserReason
  {
    RemoveUser,
    RestoreUserBackup
  }
}
