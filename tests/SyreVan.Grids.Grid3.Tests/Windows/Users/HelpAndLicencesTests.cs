/*
 * Tests two pages reached from the settings ribbon: the help window's problem report and the user
 * window's licence tab. CrashReports lists the files in the data folder's CrashReports subfolder,
 * or returns an empty array when that folder does not exist. Taking that list before and after
 * sending shows exactly one new report. The licence test answers the message boxes that activation
 * raises, in order, and checks that the refused activation leaves the licence state unchanged.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.UI;
using SyreVan.Grids.Grid3.Modules.GridViewer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridWindow.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.Services;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.User.ViewModels;
using SyreVan.Grids.Grid3.Tests.Editing;

namespace SyreVan.Grids.Grid3.Tests.Windows.Users
{
    public class HelpAndLicencesTests
    {
        private static string[] CrashReports() =>
            Directory.Exists(Path.Combine(ProgramFixture.Root.DataFolder, "CrashReports"))
                ? Directory.GetFiles(Path.Combine(ProgramFixture.Root.DataFolder, "CrashReports"))
                : new string[0];

        [Fact]
        public async Task AProblemReportedFromHelpGoesToTheCrashReportServer()
        {
            using var window = await ProgramWindows.OpenAsync("Sample.gridset", ActiveViewType.Viewer);
            // Taken before the report is sent, so Except removes reports left from earlier runs.
            var before = CrashReports();
            ((GridViewerViewModelBase)window.ActiveView).Menu.SettingsRibbonGroup.OpenHelpCommand.Execute(null);
            var help = await ProgramWindows.WaitForAsync<SingleTabBrowserWindowViewModel>(w => w.Tabs.CurrentPage is HelpTabViewModel);
            ((HelpTabViewModel)help.Tabs.CurrentPage).ReportProblemCommand.Execute(null);
            var report = Assert.IsType<ReportProblemViewModel>(help.Tabs.CurrentPage);

            Assert.False(report.CanSubmit); // nothing described yet
            report.ProblemDescription = "The speech stops after the second cell.";
            Assert.True(report.CanSubmit);
            report.SubmitCommand.Execute(null);

            // Submitting closes the help window, and the report file is looked for only after that
            // close.
            await ProgramWindows.WaitForClosedAsync(help);
            // Assert.Single fails if no new report was written or if more than one was.
            var sent = Assert.Single(CrashReports().Except(before));
            Assert.Contains("The speech stops after the second cell.", File.ReadAllText(sent));
        }

        [Fact]
        public async Task TheLicencesTabListsTheProgramsLicenceAndActivatingIsRefused()
        {
            using var window = await ProgramWindows.OpenAsync("Sample.gridset", ActiveViewType.Explorer);
            ((Modules.GridExplorer.ViewModels.GridExplorerViewModelBase)window.ActiveView).ExplorerMenu.SettingsRibbonGroup.ChangeUserCommand.Execute(null);
            var users = await ProgramWindows.WaitForAsync<UsersWindowViewModel>();
            try
            {
                var licences = users.Tabs.Items.OfType<LicenceTabViewModel>().Single();
                users.Tabs.SelectedTab = licences;
                await ProgramWindows.WaitUntilAsync(() => licences.ResultPanel.Results.OfType<LicenceSearchResultViewModel>().Any(), "no licences listed");
                // Picks the program's own entry by its product key among the listed licences.
                var program = licences.ResultPanel.Results.OfType<LicenceSearchResultViewModel>().First(l => l.Model.ProductKey == "GRID3");
                Assert.Equal(LicenceStates.Unlicenced, program.Model.Licence.LicenceState);

                // Started without being awaited, because activation waits on the message boxes
                // answered below. The task is awaited only after the last box, and its false
                // result shows the activation was refused.
                var activating = ((LicenceButtonsViewModel)licences.AdditionalButtons).ActivateAsync();
                await ProgramWindows.AnswerAsync(PlatformMessageBoxResult.OK, "GRID3", "Enter the licence code.");
                await ProgramWindows.AnswerAsync(PlatformMessageBoxResult.OK, "1234-5678", "Enter the unlock code.");
                await ProgramWindows.AnswerAsync(PlatformMessageBoxResult.OK, saying: "The licence could not be activated.");
                Assert.False(await activating);
                Assert.Equal(LicenceStates.Unlicenced, program.Model.Licence.LicenceState);
            }
            finally
            {
                // Closed in finally so a failed assert does not leave the user window open for the
                // next test.
                await WindowManager.CloseAsync(users);
                await ProgramWindows.WaitForClosedAsync(users);
            }
        }
    }
}
