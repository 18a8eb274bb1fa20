/*
 * Checks the user settings window opened from the Grid Viewer. OK saves a changed user name, and
 * closing without OK restores the earlier one. The change shows on GridApp.User while the window
 * is still open, so the tests compare the name before, during and after.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;

namespace SyreVan.Grids.Grid3.Tests.Windows
{
    public class SettingsTests
    {
        [Fact]
        public async Task SettingsOpenFromTheViewerAndOkSavesTheUsersChange()
        {
            using var window = await ProgramWindows.OpenAsync("Sample.gridset", ActiveViewType.Viewer);
            // The original name is kept so the finally block can restore and save it for later
            // tests.
            var name = GridApp.User.Name;
            try
            {
                ((GridViewerViewModelBase)window.ActiveView).Menu.SettingsRibbonGroup.OpenUserSettingsCommand.Execute(null);
                var settings = await ProgramWindows.WaitForAsync<SettingsWindowViewModel>();
                var user = settings.Tabs.Items.OfType<InfoViewModel>().Single();
                user.UserName = "Sam";
                settings.OkCommand.Execute(null);
                await ProgramWindows.WaitForClosedAsync(settings);

                // Reloading the saved settings shows Sam only if OK actually saved the change, not
                // merely set it in memory.
                GridApp.User.RevertSettings(); // what was saved
                Assert.Equal("Sam", GridApp.User.Name);
            }
            finally
            {
                GridApp.User.Name = name;
                GridApp.User.Save();
            }
        }

        [Fact]
        public async Task SettingsClosedWithoutOkPutTheUsersSettingsBack()
        {
            using var window = await ProgramWindows.OpenAsync("Sample.gridset", ActiveViewType.Viewer);
            var name = GridApp.User.Name;
            ((GridViewerViewModelBase)window.ActiveView).Menu.SettingsRibbonGroup.OpenUserSettingsCommand.Execute(null);
            var settings = await ProgramWindows.WaitForAsync<SettingsWindowViewModel>();
            settings.Tabs.Items.OfType<InfoViewModel>().Single().UserName = "Someone else";
            // The edit is already live on the user before the window is answered.
            Assert.Equal("Someone else", GridApp.User.Name);

            // Restoring happens when the window is disposed, so checking right after the close
            // alone would be too early.
            await ProgramWindows.CloseAndWaitForDisposeAsync(settings);
            Assert.Equal(name, GridApp.User.Name);
        }
    }
}
