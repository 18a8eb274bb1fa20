/*
 * RemoveUser runs asynchronously. It takes a reason, a form, a navigation-disabling callback that
 * returns an IDisposable, and a flag to skip confirmation.
 */
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.UI.ViewModels;
using SyreVan.ComponentModel;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;
using System;

namespace SyreVan.Grids.Grid3.Modules.UserSettings
{
  public interface IUserManagementUtility
  {
    Task RemoveUser(RemoveUserReason reason, FormViewModel form, Func<IDisposable> disableNavigationCallback, bool skipConfirmDialog);

    void ShowWelcomeWindow(bool animateToWelcomeScreen);
  }
}
