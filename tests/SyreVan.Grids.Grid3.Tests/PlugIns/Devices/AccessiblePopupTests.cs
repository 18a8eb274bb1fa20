/*
 * Drives the update and positioning guide cells through a headless grid window and answers the
 * popups they open the way a touch user would. OpenPopupAsync runs the update cell on a worker
 * task, because that cell does not return until its popup is answered, and hands back both the
 * task and the popup. The test then picks a button with Select, waits for the popup to close and
 * only then awaits the task. The update tests change state the whole program shares: the
 * maintenance notification and the registered IPlatformSettings. The pending-update test puts both
 * back in its finally block. The guide cell returns without waiting, so its test calls Execute
 * directly.
 */
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Framework.Platform;
using SyreVan.Grids.Grid3.Modules.Windows.Notifications.ViewModels;
using SyreVan.Grids.Grid3.Tests.Windows;
using SyreVan.Grids.Input.Targets;
using SyreVan.Grids.Storage;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Net;
using SyreVan.Services;
using SyreVan.Threading;
using static SyreVan.Grids.Grid3.Tests.PlugIns.Devices.DeviceGrids;

namespace SyreVan.Grids.Grid3.Tests.PlugIns.Devices
{
    /// <summary>The accessible popups the update and positioning guide cells open, answered by the user's access method.</summary>
    public class AccessiblePopupTests
    {
        /// <summary>The user selects the popup's button of the result given, as the access method selects a cell.</summary>
        private static void Select(AccessiblePopupViewModel popup, AccessibleMessageBoxResult result)
        {
            // Single throws unless exactly one button carries the result, so this also checks that
            // the popup offers the choice once. The cast assumes a question popup, which the guide
            // popup is not.
            var button = ((QuestionPopupContentViewModel)popup.ContentViewModel).Buttons.Single(b => b.Result == result);
            // The commands are taken from the button for a touch access method and activated
            // through the popup's ITargetProvider, the same route a cell activation takes.
            var access = new TouchAccessMethod();
            ((ITargetProvider)popup).ActivateCommands(button.GetCommands(null, access), button, null, access);
        }

        /// <summary>Runs the cell (the program waits on the popup, as the real program's modal window does) until the popup opens.</summary>
        private static async Task<(Task Run, AccessiblePopupViewModel Popup)> OpenPopupAsync(App.Headless.HeadlessGridWindow window, string cell)
        {
            // Task.Run keeps the blocking Execute off the test's own flow. Awaiting the popup
            // first and the run task only after answering keeps the test from waiting on itself.
            var run = Task.Run(() => window.Execute(cell));
            var popup = await ProgramWindows.WaitForAsync<AccessiblePopupViewModel>();
            return (run, popup);
        }

        [Fact]
        public async Task TheUpdateCellSaysWhyThereIsNothingToInstallWhenNoUpdateIsPending()
        {
            using var window = await OpenAsync("Update", Cell(0, 0, "Update", Command("Settings.Update")));
            // Null here, against string.Empty in the next test, is what leads the update cell to
            // the no-update message.
            GridApp.User.Notifications[NotificationType.Maintenance] = null;

            var (run, popup) = await OpenPopupAsync(window, "Update");
            var question = (QuestionPopupContentViewModel)popup.ContentViewModel;
            var platform = ServiceContainer.GlobalInstance.GetService<IPlatformSettings>();
            // The expected message depends on the connectivity monitor at run time, so the test
            // holds whether or not the machine is online. Either way, OK is the only button.
            Assert.Equal(ServiceContainer.GlobalInstance.GetService<IConnectivityMonitor>().Connected
                ? $"You are currently running {platform.FormattedUiVersion}, no new updates currently available."
                : "No internet connection detected, unable to check for updates.", question.Message);
            Assert.Equal(new[] { AccessibleMessageBoxResult.OK }, question.Buttons.Select(b => b.Result));

            // The run task finishes only after the popup closes, and the content view model then
            // holds the chosen result.
            Select(popup, AccessibleMessageBoxResult.OK);
            await ProgramWindows.WaitForClosedAsync(popup);
            await run;
            Assert.Equal(AccessibleMessageBoxResult.OK, question.Result);
        }

        [Fact]
        public async Task APendingUpdateIsInstalledAndTheProgramShutDownOnlyWhenTheUserSaysYes()
        {
            using var window = await OpenAsync("UpdatePending", Cell(0, 0, "Update", Command("Settings.Update")));
            var platform = ServiceContainer.GlobalInstance.GetService<IPlatformSettings>();
            // Counts calls of the shutdown callback given to the replacement PlatformSettings, so
            // a shutdown is seen without the shared program ending.
            var shutDown = 0;
            // The program's platform, whose shutdown the test sees (the shared program goes on running).
            ServiceContainer.GlobalInstance.AddService<IPlatformSettings>(new PlatformSettings(ServiceContainer.GlobalInstance.GetService<IDispatcher>(), () => shutDown++));
            // An empty string, rather than null, marks an update as pending for the update cell.
            GridApp.User.Notifications[NotificationType.Maintenance] = string.Empty;
            try
            {
                var (run, popup) = await OpenPopupAsync(window, "Update");
                var question = (QuestionPopupContentViewModel)popup.ContentViewModel;
                Assert.Equal("A newer version of Grid is available, would you like to update now?", question.Message);
                // Answering No lets the cell finish with the count still 0.
                Select(popup, AccessibleMessageBoxResult.No);
                await run;
                Assert.Equal(0, shutDown);

                (run, popup) = await OpenPopupAsync(window, "Update");
                // Running the cell again opens a fresh popup, and Yes must raise the count to
                // exactly 1.
                Select(popup, AccessibleMessageBoxResult.Yes);
                await run;
                Assert.Equal(1, shutDown);
            }
            finally
            {
                // Restores the no-update state and the original platform service so that later
                // tests on the shared container are not affected.
                GridApp.User.Notifications[NotificationType.Maintenance] = null;
                ServiceContainer.GlobalInstance.AddService(platform);
            }
        }

        [Fact]
        public async Task ThePositioningGuideCellShowsTheGuideAndHidesItAgain()
        {
            using var window = await OpenAsync("Guide", Cell(0, 0, "Guide", Command("Settings.PositioningGuide")));

            // The popup is found by its content type, because the guide cell returns at once.
            window.Execute("Guide");
            var guide = await ProgramWindows.WaitForAsync<AccessiblePopupViewModel>(p => p.ContentViewModel is PositioningGuideContentViewModel);
            // The program remembers the guide is shown: the cell hides it.
            window.Execute("Guide");
            await ProgramWindows.WaitForClosedAsync(guide);

            // Closed from its own close cell, the guide is shown again by the next selection.
            window.Execute("Guide");
            guide = await ProgramWindows.WaitForAsync<AccessiblePopupViewModel>(p => p.ContentViewModel is PositioningGuideContentViewModel);
            // The first cell of the guide's content serves as its close cell.
            var close = ((PositioningGuideContentViewModel)guide.ContentViewModel).Cells.First();
            var access = new TouchAccessMethod();
            ((ITargetProvider)guide).ActivateCommands(close.GetCommands(null, access), close, null, access);
            await ProgramWindows.WaitForClosedAsync(guide);
            window.Execute("Guide");
            // The p != guide check makes sure a new popup is found, not the one just closed.
            guide = await ProgramWindows.WaitForAsync<AccessiblePopupViewModel>(p => p.ContentViewModel is PositioningGuideContentViewModel && p != guide);
            // Selecting the cell while this guide is shown hides it again and closes the popup.
            window.Execute("Guide");
            await ProgramWindows.WaitForClosedAsync(guide);
        }
    }
}
