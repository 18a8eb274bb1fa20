/*
 * Drives the program's headless window over the sample grid set and checks the viewer's behaviour
 * through the grid it shows and the log it writes: jumps and back, self-closing grids, speech,
 * keyboard switch scanning, plug-in sets and licences. Each test first reads ProgramFixture.Root,
 * and most then open a fresh window through OpenSampleAsync, which leaves the viewer on Start.
 * GridApp's user, computer settings and plug-in set are shared by every test, so a test that
 * changes them puts them back in a finally block. Log checks read either the whole log or only the
 * part after a mark.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SyreVan.Grids.Grid3.App.Headless;
using SyreVan.Grids.Grid3.Framework.Licencing;
using SyreVan.Grids.Grid3.Framework.Speech;
using SyreVan.Grids.Grid3.Modules.GridExplorer.ViewModels;
using SyreVan.Grids.Grid3.Tests.Editing;
using SyreVan.Grids.Storage.Grid3.Common;
using SyreVan.Grids.Storage.Grid3.Explorer;
using SyreVan.Grids.Storage.Grid3.UserLanguageSettings;
using SyreVan.Grids.Storage.PlugIns.Settings;
using SyreVan.Grids.Input.WindowsHooks;
using SyreVan.Grids.Storage.Grid3.ComputerSettings;
using SyreVan.Grids.Storage.Grid3.UserSettings;
using SyreVan.Logging;
using SyreVan.Services;

namespace SyreVan.Grids.Grid3.Tests
{
    /// <summary>The program as it starts over the sample data folder, shown in its headless window.</summary>
    public class ViewerTests
    {
        /// <summary>
        /// Opens a window, makes Sample the current grid set and jumps home, failing at once if the
        /// viewer is not then on Start; the caller owns the returned window and disposes it.
        /// </summary>
        private static async Task<HeadlessGridWindow> OpenSampleAsync()
        {
            var window = new HeadlessGridWindow(ServiceContainer.GlobalInstance.GetService<ILogger>());
            await GridSetItemViewModel.SetCurrentGridSetAsync(new GridSetItem("Sample.gridset"));
            window.Execute("Jump.Home");
            Assert.Equal("Start", window.Viewer.Grid.Name);
            return window;
        }

        [Fact]
        public void TheStartLogsTheUserInAndShowsTheStartGridOfTheStartupGridSet()
        {
            // Root is read and its value discarded, so that the fixture is set up before the log
            // and GridApp are read.
            _ = ProgramFixture.Root;

            var log = ProgramFixture.Log.ToString();
            Assert.Contains("User 'Sample'.", log);
            // The log lists a shown grid's cells by column and row, so [2,0] is the third cell of
            // the first row.
            Assert.Contains("Grid 'Start' of 'Sample': [0,0] Hello; [1,0] Thank you; [2,0] More", log);
            Assert.Equal("Sample", GridApp.User.Name);
            Assert.Equal(EnabledPlugInSet.Desktop, GridApp.PlugInSet);
            // The program's own licence is the computer's: not licensed here.
            Assert.False(GridApp.HasApplicationLicence);
        }

        [Fact]
        public async Task AJumpCellShowsItsGridAndBackReturns()
        {
            _ = ProgramFixture.Root;
            using var window = await OpenSampleAsync();

            // Execute takes a cell's caption here; More is the jump cell at [2,0] of Start.
            window.Execute("More");
            Assert.Equal("More", window.Viewer.Grid.Name);
            Assert.Contains("Grid 'More' of 'Sample': [0,0] Back; [1,0] Yes; [2,0] No", ProgramFixture.Log.ToString());

            // A cell can also be named by column and row: 0,0 is More's Back cell, as the log line
            // above shows.
            window.Execute("0,0");
            Assert.Equal("Start", window.Viewer.Grid.Name);
        }

        [Fact]
        public async Task ATypedLineIsATouchThatTheUsersAccessSettingsMustTake()
        {
            _ = ProgramFixture.Root;
            // The user's access methods are shared with every other test, so the single touch
            // method is taken out here and put back in finally.
            var access = GridApp.User.Settings.AccessSettings.AccessMethods;
            var touch = access.OfType<TouchAccessMethod>().Single();
            access.Remove(touch);
            try
            {
                using var window = await OpenSampleAsync();
                // The mark lets the check below read only the log written after it, not what
                // earlier tests left.
                var mark = PlugIns.PlugInGrids.LogMark;
                window.Execute("More");

                // Without a touch method the typed line does nothing, so the viewer stays on
                // Start.
                Assert.Equal("Start", window.Viewer.Grid.Name);
                Assert.Contains("The touch on 'More' was not taken", PlugIns.PlugInGrids.LogSince(mark));
            }
            finally
            {
                access.Add(touch);
            }
        }

        [Fact]
        public async Task ASelfClosingGridReturnsAfterACellOnItIsActivated()
        {
            _ = ProgramFixture.Root;
            using var window = await OpenSampleAsync();
            window.Execute("More");

            // The toggle is run while More is shown, so More is the grid that closes itself after
            // its next cell.
            window.Execute("Jump.ToggleSelfClosing");
            window.Execute("No");

            // No is spoken and, More being self-closing, the viewer is back on Start; the speech
            // is waited for in the log rather than read at once.
            Assert.Equal("Start", window.Viewer.Grid.Name);
            Assert.True(ProgramFixture.WaitForLog("Speaking 'No'"));
        }

        [Fact]
        public async Task ASpeakCellSpeaksItsTextWithTheUsersVoice()
        {
            _ = ProgramFixture.Root;
            using var window = await OpenSampleAsync();

            window.Execute("Thank you");

            // The whole log is the failure message, so a failure shows what was spoken instead.
            Assert.True(ProgramFixture.WaitForLog("Speaking 'Thank you' with 'English (Received Pronunciation)"), ProgramFixture.Log.ToString());
        }

        [Fact]
        public async Task KeysTypedAsSwitchesScanTheGridAndSelectACell()
        {
            _ = ProgramFixture.Root;
            // The switch settings are the computer's and the access methods the user's, both
            // shared; their old values are kept here and restored in finally.
            var switches = GridApp.ComputerSettings.AccessDevicesSettings.Switches;
            var adapter = switches.AdapterType;
            var mappings = switches.KeyboardMappings;
            switches.AdapterType = SwitchAdapterType.Keyboard;
            switches.KeyboardMappings = new KeyboardMappingCollection(new[] { (int)'A', (int)'B' });
            // Switch 1 advances the scan and switch 2 accepts it, one tap per advance.
            var scanning = new GroupScanningAccessMethod { AdvanceScanSwitch = new SwitchIdentifier(1), IsEnabled = true };
            scanning.ScanningAccessSettings.SelectionMethod = ScanningSelectionMethod.TapToAdvance;
            scanning.ScanningAccessSettings.AcceptScanMethodType = AcceptScanType.Switch;
            scanning.ScanningAccessSettings.AcceptScanSwitch = new SwitchIdentifier(2);
            GridApp.User.Settings.AccessSettings.AccessMethods.Add(scanning);
            try
            {
                using var window = await OpenSampleAsync();

                // A advances the scan over the cells that do something (one row here), B selects the highlighted cell.
                KeyboardHook.Read(new StringReader("aaa"));
                // The select key is sent only once More is highlighted, since key presses are
                // taken in apart from the test's own flow.
                Assert.True(ProgramFixture.WaitForLog("Highlighted: More"), ProgramFixture.Log.ToString());
                KeyboardHook.Read(new StringReader("b"));

                // Viewer is read with ?. because it can be null, as in the licence test below;
                // SpinUntil gives up after ten seconds, and the log is then the failure message.
                Assert.True(SpinWait.SpinUntil(() => window.Viewer?.Grid.Name == "More", TimeSpan.FromSeconds(10)), ProgramFixture.Log.ToString());
                window.Execute("Jump.Home");
            }
            finally
            {
                GridApp.User.Settings.AccessSettings.AccessMethods.Remove(scanning);
                switches.AdapterType = adapter;
                switches.KeyboardMappings = mappings;
            }
        }

        [Fact]
        public async Task ACommandOfAPlugInOutsideThePlugInSetIsNotRun()
        {
            _ = ProgramFixture.Root;
            using var window = await OpenSampleAsync();
            // Print leaves out the plug-in of Hello's speak command, so activating Hello should
            // give a notification instead of speech.
            GridApp.PlugInSet = EnabledPlugInSet.Print;
            try
            {
                window.Execute("Hello");

                Assert.True(ProgramFixture.WaitForLog("Notification: Speak now is not available on this device"), ProgramFixture.Log.ToString());
                Assert.DoesNotContain("Speaking 'Hello'", ProgramFixture.Log.ToString());
            }
            finally
            {
                // The plug-in set is not assigned back but refreshed from the licence manager, and
                // awaited so the next test starts with it.
                await ServiceContainer.GlobalInstance.GetService<IProductLicenceManager>().RefreshPlugInSet();
            }
        }

        [Fact]
        public void AVoiceWithoutItsLicenceSaysNothing()
        {
            _ = ProgramFixture.Root;
            var speech = ServiceContainer.GlobalInstance.GetService<ISpeechService>();
            // Single fails unless exactly one installed voice is named Daniel.
            var daniel = speech.Voices.Single(v => v.Name == "Daniel");
            var language = new UserLanguage { Language = "en-GB" };
            // The language's public voice is set to Daniel by id, so Speak uses that voice for
            // this en-GB text.
            language.PublicVoice.Id = daniel.Id;

            var mark = PlugIns.PlugInGrids.LogMark;
            speech.Speak("Good morning", language);

            Assert.True(PlugIns.PlugInGrids.WaitForLogSince(mark, "Voice 'Daniel' is not licensed"));
            Assert.DoesNotContain("Speaking 'Good morning'", PlugIns.PlugInGrids.LogSince(mark));
            // An unlicensed voice is also left out of the voices offered for en-GB.
            Assert.DoesNotContain(daniel, speech.GetSortedVoicesForLanguage("en-GB", true));
        }

        [Fact]
        public async Task ALicenceKeyedGridSetIsRefusedAndClosed()
        {
            _ = ProgramFixture.Root;
            // Writes a grid set whose settings carry a licence key not activated on this computer,
            // with a Start grid of one column and one row and no cells.
            ProgramFixture.WriteGridSet("ViewerKeyed", "<GridSetSettings><StartGrid>Start</StartGrid><LicenceKey>LK-TEST</LicenceKey></GridSetSettings>",
                ("Start", "<Grid><ColumnDefinitions><ColumnDefinition /></ColumnDefinitions><RowDefinitions><RowDefinition /></RowDefinitions><Cells /></Grid>"));
            using var window = await OpenSampleAsync();

            // The command names the keyed grid set through its parameters and is activated
            // straight through the viewer, not from a cell.
            var changeGridSet = new Command(ChangeGridSetCommandDefinition.Instance, p => ChangeGridSetCommandDefinition.SetGridSetName(p, "ViewerKeyed"));
            window.Viewer.ActivateCommands(new[] { changeGridSet });

            Assert.True(ProgramFixture.WaitForLog("Notification: The licence for ViewerKeyed is not activated on this computer."), ProgramFixture.Log.ToString());
            // Refusing the grid set closes it and the viewer, so both become null.
            Assert.True(SpinWait.SpinUntil(() => GridApp.CurrentGridSet == null && window.Viewer == null, TimeSpan.FromSeconds(10)));
        }
    }
}
