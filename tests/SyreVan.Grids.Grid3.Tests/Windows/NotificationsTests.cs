/*
 * Tests the alerts window opened from the viewer's settings ribbon: an alert listed with its
 * action, and the window following alerts that are added and removed while it is open. Alerts are
 * raised and cleared through GridApp.User.Notifications, shared by all tests, by setting a type to
 * a value or to null, and each test clears its type again in finally.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Notifications.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;
using SyreVan.Grids.Storage;

namespace SyreVan.Grids.Grid3.Tests.Windows
{
    public class NotificationsTests
    {
        private static async Task<(SingleTabBrowserWindowViewModel, NotificationsTabViewModel)> OpenAlertsAsync(GridWindowViewModel window)
        {
            ((GridViewerViewModelBase)window.ActiveView).Menu.SettingsRibbonGroup.ShowNotificationsCommand.Execute(null);
            var alerts = await ProgramWindows.WaitForAsync<SingleTabBrowserWindowViewModel>(w => w.Tabs.CurrentPage is NotificationsTabViewModel);
            return (alerts, (NotificationsTabViewModel)alerts.Tabs.CurrentPage);
        }

        /// <summary>
        /// Keeps only the notification results of the given type, so other items in the tab are not
        /// counted.
        /// </summary>
        private static NotificationSearchResultViewModel[] Listed(NotificationsTabViewModel tab, NotificationType type) =>
            tab.Items.OfType<NotificationSearchResultViewModel>().Where(n => n.Model.Type == type).ToArray();

        [Fact]
        public async Task AnAlertAboutTheUsersEmailIsListedAndChoosingItOpensTheSettings()
        {
            using var window = await ProgramWindows.OpenAsync("Sample.gridset", ActiveViewType.Viewer);
            // An empty string is enough to raise the alert; null clears it in finally.
            GridApp.User.Notifications[NotificationType.IncorrectUserEmailAddress] = string.Empty;
            try
            {
                var (alerts, tab) = await OpenAlertsAsync(window);
                var alert = Assert.Single(Listed(tab, NotificationType.IncorrectUserEmailAddress));
                // The alert's action is to open the settings.
                Assert.Equal("Settings", alert.ActionText);

                alert.ItemDoubleClickedCommand.Execute(null);
                var settings = await ProgramWindows.WaitForAsync<SettingsWindowViewModel>();
                // Both windows are closed and their closing awaited, the settings first, so none
                // is left open for later tests.
                await WindowManager.CloseAsync(settings);
                await ProgramWindows.WaitForClosedAsync(settings);
                await WindowManager.CloseAsync(alerts);
                await ProgramWindows.WaitForClosedAsync(alerts);
            }
            finally
            {
                GridApp.User.Notifications[NotificationType.IncorrectUserEmailAddress] = null;
            }
        }

        [Fact]
        public async Task TheAlertsWindowFollowsAlertsThatComeAndGoWhileItIsOpen()
        {
            using var window = await ProgramWindows.OpenAsync("Sample.gridset", ActiveViewType.Viewer);
            var (alerts, tab) = await OpenAlertsAsync(window);
            try
            {
                // UpdateMissing must be unset at the start; it is raised here and cleared below
                // while the tab stays open.
                Assert.Empty(Listed(tab, NotificationType.UpdateMissing));
                GridApp.User.Notifications[NotificationType.UpdateMissing] = string.Empty;
                await ProgramWindows.WaitUntilAsync(() => Listed(tab, NotificationType.UpdateMissing).Length == 1, "the new alert is not listed");
                GridApp.User.Notifications[NotificationType.UpdateMissing] = null;
                await ProgramWindows.WaitUntilAsync(() => Listed(tab, NotificationType.UpdateMissing).Length == 0, "the alert gone is still listed");
                // Once the alert is gone, the tab lists exactly as many items as the user has
                // notifications.
                Assert.Equal(GridApp.User.Notifications.NotificationsCount, tab.Items.Count);
            }
            finally
            {
                // Cleared again in case a wait above failed.
                GridApp.User.Notifications[NotificationType.UpdateMissing] = null;
                await WindowManager.CloseAsync(alerts);
                await ProgramWindows.WaitForClosedAsync(alerts);
            }
        }
    }
}
