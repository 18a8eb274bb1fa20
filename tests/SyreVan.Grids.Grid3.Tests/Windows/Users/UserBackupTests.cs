/*
 * Backs up the user from the settings window's info tab and checks the archive that gets written.
 * The file dialog is given a path in a fresh temporary folder, and a dispose action on the dialog
 * completes a TaskCompletionSource that marks the backup's end. While waiting, each poll answers
 * OK to any unanswered message box about the backup, since the backup ends only once that box is
 * answered. The archive is then opened with ZipFile, and its entry names, with backslashes turned
 * into slashes, must include the user settings file and the sample grid set.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.UI;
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
                var dialog = await ProgramWindows.WaitForAsync<FileDialogViewModel>();
                // RunContinuationsAsynchronously keeps code that waits on the task from running
                // inside the dialog's dispose action.
                var ended = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                dialog.AddDisposeAction(() => ended.TrySetResult());
                await dialog.ChooseAsync(path);

                // The backup ends once its message is answered (shown here when files in use were left out).
                await ProgramWindows.WaitUntilAsync(() =>
                {
                    // Looked for on every poll because the box can appear at any point during the
                    // backup. The IsChosen check stops the same box from being answered twice.
                    var box = ProgramWindows.Manager.OpenWindows.Select(w => w.ViewModel).OfType<MessageBoxViewModel>().FirstOrDefault(b => !b.IsChosen && b.Message.Contains("Your backup"));
                    _ = box?.ChooseAsync(PlatformMessageBoxResult.OK);
                    return ended.Task.IsCompleted;
                }, "the backup did not end");
                // BackupStatus being None, together with the file existing, shows the backup has
                // finished.
                Assert.True(File.Exists(path) && UserBackup.BackupStatus == BackupStatus.None, "no backup was written");
                using var backup = ZipFile.OpenRead(path);
                // Names are normalised to forward slashes so the EndsWith checks hold whichever
                // separator the archive used.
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
