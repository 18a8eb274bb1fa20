/*
 * Tests the telemetry opt-in question raised by ProgramFixture.Root.AskTelemetryOptInAsync. Each
 * test checks both the live telemetry service and the saved computer settings, which
 * RevertComputerSettings reloads. AskAsync records the windows already open and waits only for a
 * window outside that list, so a window from an earlier question is not mistaken for the new one.
 * The first test restores the prior flags in finally and saves them, so later tests see the
 * settings as they were.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.Windows.Framework.ViewModels;
using SyreVan.Grids.Grid3.Modules.Windows.TelemetryOptIn.ViewModels;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Grids.Storage.Services.Telemetry;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Tests.Windows.Users
{
    public class TelemetryOptInTests
    {
        private static async Task<SingleTabBrowserWindowViewModel> AskAsync()
        {
            var before = ProgramWindows.Manager.OpenWindows.Select(w => w.ViewModel).ToList();
            // Not awaited, because the question finishes only when the test answers or closes its
            // window.
            _ = ProgramFixture.Root.AskTelemetryOptInAsync();
            return await ProgramWindows.WaitForAsync<SingleTabBrowserWindowViewModel>(w => w.Tabs.CurrentPage is TelemetryOptInViewModel && !before.Contains(w));
        }

        [Fact]
        public async Task TheUsersAnswerToTheTelemetryQuestionIsKeptInTheComputersSettings()
        {
            _ = ProgramFixture.Root;
            var telemetry = ServiceContainer.GlobalInstance.GetService<IGridTelemetryService>();
            var settings = GridApp.ComputerSettings.TelemetrySettings;
            // Both flags are captured before asking, so finally can put back the values from
            // before the test.
            var (enabled, asked) = (settings.IsTelemetryEnabled, settings.HasTelemetryDialogBeenDisplayed);
            try
            {
                var window = await AskAsync();
                ((TelemetryOptInViewModel)window.Tabs.CurrentPage).EnableTelemetryCommand.Execute(null);
                await ProgramWindows.WaitForClosedAsync(window);
                Assert.True(telemetry.TelemetryEnabled);
                GridApp.RevertComputerSettings(); // what was saved
                // Because RevertComputerSettings reloads the settings, these asserts read the
                // saved values rather than in-memory ones.
                Assert.True(GridApp.ComputerSettings.TelemetrySettings.IsTelemetryEnabled);
                Assert.True(GridApp.ComputerSettings.TelemetrySettings.HasTelemetryDialogBeenDisplayed);

                // The question opens again even though it has already been displayed once, so the
                // displayed flag does not stop AskTelemetryOptInAsync from showing the window.
                window = await AskAsync();
                ((TelemetryOptInViewModel)window.Tabs.CurrentPage).DisableTelemetryCommand.Execute(null);
                await ProgramWindows.WaitForClosedAsync(window);
                Assert.False(telemetry.TelemetryEnabled);
                GridApp.RevertComputerSettings();
                Assert.False(GridApp.ComputerSettings.TelemetrySettings.IsTelemetryEnabled);
            }
            finally
            {
                // Restores the service's state and the displayed flag, then saves them so the
                // persisted settings match the start of the test.
                telemetry.TelemetryEnabled = enabled;
                GridApp.ComputerSettings.TelemetrySettings.HasTelemetryDialogBeenDisplayed = asked;
                GridApp.SaveComputerSettings(AdditionalComputerSettings.None);
            }
        }

        [Fact]
        public async Task AQuestionClosedUnansweredLeavesTelemetryOffAndIsAskedAgain()
        {
            _ = ProgramFixture.Root;
            var telemetry = ServiceContainer.GlobalInstance.GetService<IGridTelemetryService>();
            var asked = GridApp.ComputerSettings.TelemetrySettings.HasTelemetryDialogBeenDisplayed;
            var window = await AskAsync();
            // Closing the window without an answer leaves telemetry off. After reloading, the
            // displayed flag is the same as before, so the question counts as not yet asked.
            await Modules.Windows.Framework.Services.WindowManager.CloseAsync(window);
            await ProgramWindows.WaitForClosedAsync(window);
            Assert.False(telemetry.TelemetryEnabled);
            GridApp.RevertComputerSettings();
            Assert.Equal(asked, GridApp.ComputerSettings.TelemetrySettings.HasTelemetryDialogBeenDisplayed);
        }
    }
}
