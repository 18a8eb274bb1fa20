/*
 * Tests the exit, session and change-user cells against the shared program. Exit first raises
 * GridApp.ExitRequested and requests shutdown only when no handler cancels it. Refuse is the
 * cancelling handler the tests attach, and each test detaches it in finally because the event and
 * GridApp.IsExiting are shared. Session requests are read from the container's
 * ComputerSessionManager, which records them by name. The change-user test writes a second user
 * with its own startup grid set to disk, registers it and switches to it, then switches back to
 * the original user.
 */
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Modules.GridViewer.PlugIns.ComputerSession;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Grids.Storage;
using SyreVan.Services;
using static SyreVan.Grids.Grid3.Tests.PlugIns.Devices.DeviceGrids;

namespace SyreVan.Grids.Grid3.Tests.PlugIns.Devices
{
    public class ComputerSessionTests
    {
        /// <summary>
        /// The cast to the concrete manager is what exposes the recorded SessionRequests.
        /// </summary>
        private static ComputerSessionManager Session => (ComputerSessionManager)ServiceContainer.GlobalInstance.GetService<IComputerSessionManager>();

        /// <summary>
        /// Cancels the exit request. While it is attached, the Exit cell neither cancels the
        /// shutdown token nor sets IsExiting.
        /// </summary>
        private static void Refuse(object sender, CancelEventArgs e) => e.Cancel = true;

        [Fact]
        public async Task ExitAsksTheWindowsFirstAndThenShutsTheProgramDown()
        {
            using var window = await OpenAsync("Exit", Cell(0, 0, "Exit", Command("Settings.Exit")));
            GridApp.ExitRequested += Refuse;
            try
            {
                window.Execute("Exit");
                Assert.False(ProgramFixture.Root.ShutdownRequested.IsCancellationRequested);
                Assert.False(GridApp.IsExiting);

                // With Refuse detached, the second Exit sets both the root's shutdown token and
                // IsExiting.
                GridApp.ExitRequested -= Refuse;
                window.Execute("Exit");
                Assert.True(ProgramFixture.Root.ShutdownRequested.IsCancellationRequested);
                Assert.True(GridApp.IsExiting);
            }
            finally
            {
                GridApp.ExitRequested -= Refuse;
                // Puts IsExiting back by hand so later tests, which share the program, do not find
                // it exiting.
                GridApp.IsExiting = false;
            }
        }

        [Fact]
        public async Task SessionCellsAskTheComputerToShutDownRestartLogOffAndSleep()
        {
            using var window = await OpenAsync("Session",
                Cell(0, 0, "Shut down", Command("Settings.ShutDown")),
                Cell(1, 0, "Restart", Command("Settings.Restart")),
                Cell(2, 0, "Log off", Command("Settings.LogOff")),
                Cell(3, 0, "Sleep", Command("Settings.Sleep")));
            // Clears earlier requests so the assertion sees only this test's four.
            Session.SessionRequests.Clear();
            // The program's windows keep it open here, so the next cell still runs.
            GridApp.ExitRequested += Refuse;
            try
            {
                foreach (var cell in new[] { "Shut down", "Restart", "Log off", "Sleep" })
                    window.Execute(cell);
            }
            finally
            {
                GridApp.ExitRequested -= Refuse;
            }

            // Sleep is recorded as StandBy, and the other cells by their own names without spaces.
            Assert.Equal(new[] { "ShutDown", "Restart", "LogOff", "StandBy" }, Session.SessionRequests);
        }

        [Fact]
        public async Task AChangeUserCellSwitchesToTheUsersStartupGridSetAndSaysSo()
        {
            // Reading Root starts the program fixture before GridApp is used.
            _ = ProgramFixture.Root;
            // Kept so the original user can be restored in finally.
            var sample = GridApp.User;
            var usersFolder = GridApp.DataStore.GetPath(ArchiveContentType.Users);
            var visitorFolder = Path.Combine(usersFolder, "visitor");
            Directory.CreateDirectory(Path.Combine(visitorFolder, "UserSettings"));
            // These settings name the user Visitor and its startup grid set Welcome, and the
            // switch is expected to pick both up.
            File.WriteAllText(Path.Combine(visitorFolder, "UserSettings", "UserSettings.xml"),
                "<UserSettings><Name>Visitor</Name><StartupGridSet>Welcome</StartupGridSet></UserSettings>");
            // The grid set is written where the fixture writes grid sets and then moved into the
            // visitor's Grid Sets folder.
            var welcome = ProgramFixture.WriteGridSet("Welcome", "<GridSetSettings><StartGrid>Start</StartGrid></GridSetSettings>", ("Start", Grid(Cell(0, 0, "Hi", Command("Speech.SpeakNow", "text=Hi")))));
            Directory.CreateDirectory(Path.Combine(visitorFolder, "Grid Sets"));
            File.Move(welcome, Path.Combine(visitorFolder, "Grid Sets", "Welcome.gridset"));
            // A user made while the program runs joins its users, as the program's new-user screens do.
            GridApp.Users.Add(new UserViewModel(visitorFolder));

            using var window = await OpenAsync("Users", Cell(0, 0, "Visitor", Command("Settings.ChangeUser", "userpath=" + visitorFolder)));
            try
            {
                window.Execute("Visitor");

                // Passing the log as the failure message shows what the program logged if the wait
                // fails.
                Assert.True(ProgramFixture.WaitForLog("Notification: Switched to Visitor"), ProgramFixture.Log.ToString());
                Assert.Equal("Visitor", GridApp.User.Name);
                // The logged line for cell [0,0] of grid Start in Welcome shows that the visitor's
                // startup grid set opened.
                Assert.True(ProgramFixture.WaitForLog("Grid 'Start' of 'Welcome': [0,0] Hi"));
            }
            finally
            {
                // Switches back through the user manager, so later tests run as the original user.
                await ServiceContainer.GlobalInstance.GetService<IUserManager>().ChangeUserAsync(sample);
            }
        }
    }
}
