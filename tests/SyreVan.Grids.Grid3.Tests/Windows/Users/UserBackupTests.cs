using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.UserSettings.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Settings.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.User.Models;

namespace SyreVan.Grids.Grid3.Tests.Windows.Users
{
    public class UserBackupTests
    {
        [Fact]
        public async Task TheUserBackedUpFromSettingsIsWrittenWithTheUsersSettingsAndGridSets()
        {
            using var window = await ProgramWindows.OpenAsync("Sample.gridset", ActiveViewType.Viewer);
            ((GridViewerViewModelBase)window.ActiveView).Menu.SettingsRibbonGroup.OpenUserSettingsCommand.Execute(null);
            var settings = await ProgramWindows.WaitForAsync<SettingsWindowViewModel>();
            try
            {
                var info = settings.Tabs.Items.OfType<InfoViewModel>().Single();
                var path = Path.Combine(Directory.CreateTempSubdirectory("grid3-backup-").FullName, "Sample backup" + UserBackup.Extension);
                ((InfoAditionalButtonsViewModel)info.AdditionalButtons).BackUpUserCommand.Execute(null);
                await (await ProgramWindows.WaitForAsync<FileDialogViewModel>()).ChooseAsync(path);

                await ProgramWindows.WaitUntilAsync(() => File.Exists(path) && UserBackup.BackupStatus == BackupStatus.None, "no backup was written");
                using var backup = ZipFile.OpenRead(path);
                var names = backup.Entries.Select(e => e.FullName.Replace('\\', '/')).ToList();
                Assert.Contains(names, n => n.EndsWith("UserSettings/UserSettings.xml"));
                Assert.Contains(names, n => n.EndsWith("Grid Sets/Sample.gridset"));
            }
            finally
            {
                await WindowManager.CloseAsync(settings);
                await ProgramWindows.WaitForClosedAsync(settings);
            }
        }
    }
}
